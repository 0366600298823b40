/*
 * Forwards a held press on this UI element to Mission_3.Shoot_player, with true on press and false
 * on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnPointer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public Mission_3 scr_Mission_3;

    public void OnPointerDown(PointerEventData eventData)
    {
        scr_Mission_3.Shoot_player(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        scr_Mission_3.Shoot_player(false);
    }
}
