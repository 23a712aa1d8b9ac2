/*
 * Swaps the Image on this object: true shows sprBtn[0], false shows sprBtn[1].
 */
using UnityEngine;
using UnityEngine.UI;
public class btnHigSprite : MonoBehaviour {
	public Sprite[] sprBtn; 
	public void changeSpr(bool a){
		if (a) {
			gameObject.GetComponent<Image> ().sprite = sprBtn [0];
		} else {
			gameObject.GetComponent<Image> ().sprite = sprBtn [1];
		}
	}
}
