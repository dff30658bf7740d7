/*
 * Runs a tutorial that fades four GUITexture hints in and out one at a time. It advances on
 * movement, then jump, then reload, then mouse or scroll input. The last two steps also wait for
 * trigger entries.
 */
using UnityEngine;

public class TipController : MonoBehaviour {
	public GUITexture[] tips;
	int CurrentTip = 0;
	bool FirstTipActivated = false;
	bool SecondTipActivated = false;
	bool ThirdTipActivated = false;
	float Accum = 0;

  // Update is called once per frame
  void Update() {
    // Indices 0 to 3 are used, so a non-empty array needs at least four entries.
    if(tips.Length == 0)
      return;

		bool Up = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.World12);
		bool Right = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.World2);
		bool Left = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.World0);
		bool Back = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.World1);
		bool Jump = Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.World13);
		bool Reload = Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.World11);
		bool MouseLeft = Input.GetKey(KeyCode.R) || Input.GetKey(KeyCode.World14);

		bool MouseUp = Input.GetAxis("Mouse ScrollWheel") > 0f;
		bool MouseDown = Input.GetAxis("Mouse ScrollWheel") < 0f;

		// Tip one becomes eligible once Accum passes one second. Accum keeps counting afterwards
		// but is no longer read.
		if(!FirstTipActivated && Accum > 1f) {
			FirstTipActivated = true;
		} else {
			Accum += Time.deltaTime;
		}


		Color color;
		if(CurrentTip == 0 && FirstTipActivated) {
			if((Up || Right || Left || Back)) {
				CurrentTip = 1;
			} else {
				color = tips[0].color;
				// Fades in at 0.5 alpha per second, capped at 0.33, so a tip is fully shown after
				// about 0.66 s.
				color.a = Mathf.Clamp(color.a + Time.deltaTime / 2f, 0f, 0.33f);
				tips[0].color = color;
			}
		}

		if(CurrentTip == 1) {
			if(Jump) {
				CurrentTip = 2;
			} else {
				// The next tip starts fading in only after the previous one reaches alpha 0.
				if(tips[0].color.a == 0f) {
					color = tips[1].color;
					color.a = Mathf.Clamp(color.a + Time.deltaTime / 2f, 0f, 0.33f);
					tips[1].color = color;
				} else {
					color = tips[0].color;
					color.a = Mathf.Clamp01(color.a - Time.deltaTime / 2f);
					tips[0].color = color;
				}
			}
		}

		if(CurrentTip == 2) {
			if(SecondTipActivated) {
				if(Reload) {
					CurrentTip = 3;
				} else {
					if(tips[1].color.a == 0f) {
						color = tips[2].color;
						color.a = Mathf.Clamp(color.a + Time.deltaTime / 2f, 0f, 0.33f);
						tips[2].color = color;
					}
				}
			}
			// The old tip fades out on every frame of this step, even before the trigger flag is
			// set.
			color = tips[1].color;
			color.a = Mathf.Clamp01(color.a - Time.deltaTime / 2f);
			tips[1].color = color;
		}

		if(CurrentTip == 3) {
			if(ThirdTipActivated) {
				if(MouseLeft || MouseUp || MouseDown) {
					CurrentTip = 4;
				} else {
					if(tips[2].color.a == 0f) {
						color = tips[3].color;
						color.a = Mathf.Clamp(color.a + Time.deltaTime / 2f, 0f, 0.33f);
						tips[3].color = color;
					}
				}
			}
			color = tips[2].color;
			color.a = Mathf.Clamp01(color.a - Time.deltaTime / 2f);
			tips[2].color = color;
		}

		if(CurrentTip == 4) {
			color = tips[3].color;
			color.a = Mathf.Clamp01(color.a - Time.deltaTime / 2f);
			tips[3].color = color;
		}
  }

	void OnTriggerEnter(Collider collider) {
    // A trigger on layer 10 unlocks the reload tip, and any other layer unlocks the mouse tip,
    // whatever the order of entry.
    if(collider.gameObject.layer == 10) {
      SecondTipActivated = true;
    } else {
      ThirdTipActivated = true;
    }
	}
}
