/*
 * Runs the level's UI: it shows how many links are left, fades the win, lose, black and pause
 * overlays, and handles pausing and scene reloads. Awake subscribes to GameController's static
 * events, and each handler only sets state flags or updates the links text. Every frame, Update
 * runs the opening countdown, any pending scene change, the pause keys, the text spring and the
 * overlay fades in that order. CanvasAnimate moves each overlay's alpha toward its flag using
 * unscaled time, so fades still play while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class UIController : MonoBehaviour
{
	/// <summary>
	/// The field is static, so it is shared across instances and survives scene loads, which is why
	/// Awake resets it.
	/// </summary>
	public static bool _isPaused = false;
	public int startWarning = 5;
	public TextMeshProUGUI threadLeftText;
	public Color normalColor = Color.white;
	public Color warningColor = Color.red;
	public Color gameOverColor = Color.black;

	/// <summary>
	/// Vector3.one converts implicitly to (1,1); every links update snaps the text to this scale,
	/// and then it springs back.
	/// </summary>
	public Vector2 jiggleTo = Vector3.one;

	public TextMeshProUGUI	loseText;

	public string	loseOutOfBoundString;
	public string	loseThreadString;

	/// <summary>
	/// Spring velocity that VectorSpring carries from frame to frame through ref.
	/// </summary>
	private Vector2 scaleVel;
	private Vector2 originalScale;

	public CanvasGroup winScreen;
	public CanvasGroup loseScreen;
	public CanvasGroup blackScreen;
	public CanvasGroup pauseScreen;

	public string mainMenuName = "MainMenu";

	private bool _winScreenUp = false;
	private bool _loseScreenUp = false;
	private bool _blackScreenUp = false;
	private bool _pauseUp = false;
	private bool _restartPending = false;
	private bool _mainMenuPending = false;
	private bool _countdown = false;

	public float _animSpeed = 2.0f;
	public float _delayBeforeBegin = 3.0f;

	bool lastLink = false;

	private void Awake()
	{
		// The text springs back toward this object's own starting scale, not the text's.
		originalScale = transform.localScale;
		GameController.LinkLeft += LinksUpdate;
		GameController.OutOfWorld += Lose_OutOfBoundsListener;
		GameController.RanOutOfThread += Lose_RanOutOfThread;
		GameController.AllHolesFilled += GameWinEventListener;
		_isPaused = false;
		// The level opens with the black screen fully opaque, and it stays up until
		// BlackScreenCountdown lets it fade.
		_countdown = true;
		_blackScreenUp = true;
		blackScreen.alpha = 1.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_countdown)
		{
			BlackScreenCountdown();
		}
		// Once a scene change is requested, this check repeats every frame until the load happens.
		if(_restartPending || _mainMenuPending)
		{
			SceneChangePendingUpdate();
		}
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
		{
			TogglePause();
		}

		JiggleLinkTextUpdate();

		CanvasAnimate();
	}

	void TogglePause()
	{
		_isPaused = !_isPaused;
		if (_isPaused)
			Pause();
		else
			Resume();
	}

	public void Pause()
	{
		// Zero timeScale freezes everything driven by deltaTime, including the countdown and the
		// text spring, while the fades keep running on unscaled time.
		Time.timeScale = 0.0f;
		_isPaused = true;
		_pauseUp = true;
		pauseScreen.interactable = true;
		pauseScreen.blocksRaycasts = true;
	}

	public void Resume()
	{
		Time.timeScale = 1.0f;
		_isPaused = false;
		_pauseUp = false;
		pauseScreen.interactable = false;
		pauseScreen.blocksRaycasts = false;
	}

	void SceneChangePendingUpdate()
	{
		_blackScreenUp = true;
		// The scene loads only after CanvasAnimate brings the alpha to 1; at _animSpeed 2 a fade
		// up from 0 takes 0.5 s of real time.
		if(blackScreen.alpha >= 1.0f)
		{
			if(_restartPending)
			{
				// timeScale is global, so a restart from the pause menu would otherwise load the
				// new scene with time still frozen.
				Time.timeScale = 1.0f;
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}
			else if (_mainMenuPending)
			{
				Time.timeScale = 1.0f;
				SceneManager.LoadScene(mainMenuName);
			}
		}

	}

	void BlackScreenCountdown()
	{
		// With the default 3.0, the black screen holds for about 3 s of scaled time and then fades
		// out in about 0.5 s.
		if(_delayBeforeBegin > 0.0f)
		{
			_delayBeforeBegin -= Time.deltaTime;
		}
		else
		{
			_blackScreenUp = false;
			_countdown = false;
		}
	}

	void CanvasAnimate()
	{
		// MAX = 1 (opaque), 0 = 0 (transparent).
		winScreen.alpha = Mathf.MoveTowards(winScreen.alpha, _winScreenUp ? 1 : 0, _animSpeed * Time.unscaledDeltaTime);
		loseScreen.alpha = Mathf.MoveTowards(loseScreen.alpha, _loseScreenUp ? 1 : 0, _animSpeed * Time.unscaledDeltaTime);
		blackScreen.alpha = Mathf.MoveTowards(blackScreen.alpha, _blackScreenUp ? 1 : 0, _animSpeed * Time.unscaledDeltaTime);
		pauseScreen.alpha = Mathf.MoveTowards(pauseScreen.alpha, _pauseUp ? 1 : 0, _animSpeed * Time.unscaledDeltaTime);

		// The pause screen's input flags are not set here; Pause and Resume set them.
		winScreen.blocksRaycasts = _winScreenUp;
		winScreen.interactable = _winScreenUp;
		loseScreen.blocksRaycasts = _loseScreenUp;
		loseScreen.interactable = _loseScreenUp;
		blackScreen.blocksRaycasts = _blackScreenUp;
		blackScreen.interactable = _blackScreenUp;
	}

	void JiggleLinkTextUpdate()
	{
		threadLeftText.transform.localScale = Mathfx.VectorSpring(threadLeftText.transform.localScale, ref scaleVel, originalScale, 0.1f, 20, Time.deltaTime);
	}

	void GameWinEventListener()
	{
		_winScreenUp = true;
	}

	void Lose_OutOfBoundsListener()
	{
		// A win takes precedence, so lose events that arrive after the win screen is up are
		// ignored.
		if(!_winScreenUp)
		{
			_loseScreenUp = true;
			loseText.text = loseOutOfBoundString;
		}
	}

	void Lose_RanOutOfThread()
	{
		if(!_winScreenUp)
		{
			_loseScreenUp = true;
			loseText.text = loseThreadString;
		}
	}

	public void RestartLevel()
	{
		_restartPending = true;
	}

	public void MainMenu()
	{
		_mainMenuPending = true;
	}


	void JiggleLinksText()
	{
		threadLeftText.transform.localScale = jiggleTo;
	}

	void LinksUpdate(int linkLeft)
	{
		// A Unity object tests false when it is null or has been destroyed.
		if (threadLeftText)
		{
			// Bands: above 5 uses normalColor, 1 to 5 uses warningColor, 0 shows "Last Link
			// Left!", and negative values show "Game Over". For example, 3 gives "3 Links left" in
			// red.
			if (linkLeft > 5)
			{
				threadLeftText.text = linkLeft.ToString() + " Links left";
				threadLeftText.color = normalColor;
				JiggleLinksText();
				lastLink = false;
			}
			else if (linkLeft > 0 && linkLeft <= 5)
			{
				threadLeftText.text = linkLeft.ToString() + " Links left";
				threadLeftText.color = warningColor;
				JiggleLinksText();

				lastLink = false;
			}
			else if (linkLeft == 0)
			{
				threadLeftText.text = "Last Link Left!";
				threadLeftText.color = warningColor;
				JiggleLinksText();
				lastLink = true;
			}
			else if (linkLeft < 0)
			{
				threadLeftText.text = "Game Over";
				threadLeftText.color = gameOverColor;
				JiggleLinksText();
				lastLink = false;
			}
		}
	}
}
