using System.Collections.Generic;
using UnityEngine;

public delegate void OnLinkUpdate(int linkLeft);

public class ThreadController : MonoBehaviour
{
	// anchorPoints stores ALL anchor points, including the first and last one of the thread.
	public List<GameObject> anchorPoints = new List<GameObject>();
	public LineRenderer lineRenderer;
	public int linkUsed;

	public event OnLinkUpdate onLinkUpdateHandler;

	// linePos is for rendering the line only!
	private List<Vector3> linePos = new List<Vector3>();
	// Use this for initialization
	void Start ()
	{
		PatchBehaviour.onPatchTriggered += PatchTriggerHandler;

		if (lineRenderer == null)
			lineRenderer = gameObject.GetComponent<LineRenderer>();	
	}
	
	// Update is called once per frame
	void Update ()
	{
	 }

	void RenderThreadline()
	{		
		// clear the line
		linePos.Clear();
		// create a new copy
		linePos = new List<Vector3>(new Vector3[anchorPoints.Count]);

		for (int i = 0; i < linePos.Count; i++)
		{
			linePos[i] = anchorPoints[i].transform.position;
		}

		lineRenderer.positionCount = linePos.Count;
		lineRenderer.SetPositions(linePos.ToArray());
	}

	
	void PatchTriggerHandler(GameObject obj)
	{
		Debug.Log("Player has entered a patch");
		// Exceptions
		// 1. This is the first patch that requires no check (most cases)
		if(anchorPoints.Count == 0)
		{
			anchorPoints.Add(obj);			
		}
		// Do not use the same patch more than once!
		else if(anchorPoints[anchorPoints.Count - 1] != obj)
		{			
				// Normal case: add to list and continue
				if(anchorPoints.Count == 1 || obj != anchorPoints[anchorPoints.Count - 2])
				{
					linkUsed++;
					anchorPoints.Add(obj);
				}
				// Going back
				else
				{
					linkUsed--;
					anchorPoints.RemoveAt(anchorPoints.Count - 1);
				}
				if (onLinkUpdateHandler != null)
				{
					onLinkUpdateHandler(linkUsed);
				}
			
		}

		// always update the rendering if a new patch is detected.
		RenderThreadline();
	}
}
