/*
 * Empties a cooldown image while the current gun has bullets, then hides itself. OnEnable refills
 * the image, and value decides how fast it drains.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootWait : MonoBehaviour {
	public Image shootWait;
	public float[] ShootSpeed;
	public float value;
	public GameObject PuchaseDialouge;

	void Start () {
		// Guns 1 to 3 pick their speed; any other gun keeps the inspector's value.
		switch (MyGameManager.Instance.selectedGun) {
		case 1:
			value = ShootSpeed[0];
			break;
		case 2:
			value = ShootSpeed[1];
			break;
		case 3:
			value = ShootSpeed[2];
			break;

		}
	}

	void OnEnable ()
	{
		shootWait.fillAmount = 1f;
	}

	public void PurchaseBullet(){
		if (MyGameManager.Instance.CurrentGunBullets <= 0) {
			PuchaseDialouge.SetActive (true);
			
		}
	}

	void Update () {
		if (MyGameManager.Instance.CurrentGunBullets > 0) {
			// value is subtracted each frame, so 0.02 empties the image in 50 frames.
			shootWait.fillAmount -= value;
		}
		if (shootWait.fillAmount <= 0) {			
			gameObject.SetActive (false);
		}
	}
}
