/*
 * Drives the main menu: it fades between panel canvas groups and passes the chosen difficulty to
 * the game scene. TransitToModal changes activeModal, and Update eases every group toward shown or
 * hidden to match. Choosing a level stores the setting in static fields, which outlive the scene
 * load and are read by the GameController's Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public List<CanvasGroup> canvasGroups;
    public CanvasGroup activeModal;

    public float animSpeed = 3;

    public string gameScene = "GameScene";
    public static bool hasPayload = false;

    // Level Config Setups
    public DifficultySetting smallDifficulty;
    public DifficultySetting mediumDifficulty;
    public DifficultySetting largeDifficulty;
    /// <summary>
    /// This is static so the value survives SceneManager.LoadScene; hasPayload tells the game scene
    /// whether one was chosen.
    /// </summary>
    public static DifficultySetting payload;

    #region Monobehaviors
    // Start is called before the first frame update
    void Start()
    {
        activeModal.alpha = 1;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var group in canvasGroups)
        {
            if (group == activeModal)
            {
                // Unscaled time keeps the fade running even when timeScale is 0; at animSpeed 3 a
                // panel fades fully in or out in a third of a second, and only the active group
                // takes input.
                group.alpha = Mathf.MoveTowards(group.alpha, 1, Time.unscaledDeltaTime * animSpeed);
                group.blocksRaycasts = true;
                group.interactable = true;
            }
            else
            {
                group.alpha = Mathf.MoveTowards(group.alpha, 0, Time.unscaledDeltaTime * animSpeed);
                group.blocksRaycasts = false;
                group.interactable = false;
            }
        }
    }
    #endregion

    public void SetNextLevelDifficulty(int level)
    {
        // Levels 1 to 3 pick the small, medium or large setting; any other number leaves the
        // previous payload in place but still marks one as present.
        switch (level)
        {
            case 1:
                payload = smallDifficulty;
                break;

            case 2:
                payload = mediumDifficulty;
                break;
             
            case 3:
                payload = largeDifficulty;
                break;
        }

        hasPayload = true;

        StartTransitToGameScene();
    }

    #region Interface
    public void StartTransitToGameScene()
    {
        Debug.Log("Transiting to game scene");
        SceneManager.LoadScene(gameScene);
    }
    public void TransitToModal(CanvasGroup modal)
    {
        // Groups not in the list are ignored, so only a managed panel can become active here.
        if (canvasGroups.Contains(modal))
        {
            activeModal = modal;
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
    #endregion
}
