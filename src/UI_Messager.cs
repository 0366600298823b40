/*
 * When the pointer is pressed, calls the named method on Taker and passes message as its argument.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class UI_Messager : MonoBehaviour,IPointerDownHandler {
	public GameObject Taker;
	public string name_taker;
	public string message;
	public void OnPointerDown (PointerEventData eventData) {
 Taker.SendMessage(name_taker,message);
		
	}
}
