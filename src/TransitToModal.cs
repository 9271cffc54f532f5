/*
 * Passes its target canvas group to the scene's MainMenuController, which switches to that modal.
 */
using UnityEngine;

public class TransitToModal : MonoBehaviour
{
    public CanvasGroup targetModal;
    public void Use()
    {
        MainMenuController menu = FindObjectOfType<MainMenuController>();
        menu.TransitToModal(targetModal);
    }
}
