/*
 * Delegate signatures for the game's events; each gives the parameters a handler gets, such as a
 * drag vector, a patch or hole object, or none for start, end, win and lose.
 */
using UnityEngine;

public delegate void OnDragFinishEvent(Vector2 drag);
public delegate void OnDragEvent(Vector2 drag);
public delegate void OnPatchEvent(GameObject patchId);

public delegate void OnPatchTrigger(GameObject obj);
public delegate void OnPatchExitEvent();

public delegate void OnPatchGgEvent(GameObject obj);


public delegate void HoleComplete(GameObject obj);

public delegate void WinEvent(); 
public delegate void LoseEvent(); 

public delegate void GameStart();
public delegate void GameEnd();

public delegate void SewPointCollected(GameObject  obj);
