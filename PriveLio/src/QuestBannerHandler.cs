/*
 * Shows a pooled banner each time a quest is achieved; the banner slides down, holds, fades out
 * and goes back to the pool. currentZ is lowered for each banner on screen and raised when it
 * leaves, so overlapping banners get distinct depths. Subscribing in Start and unsubscribing in
 * OnDestroy keeps the static event from calling a destroyed handler.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Holoville.HOTween;
using UnityEngine;

public class QuestBannerHandler : MonoBehaviour {
	[SerializeField] private Transform questBannerRoot;

	const float BANNER_HEIGHT = 2.5f;
	float currentZ = 0;

	void Start() {
		PriveLio.Quest.QuestManager.OnAchievedQuest += OnAchievedQuest;
	}

	void OnDestroy() {
		PriveLio.Quest.QuestManager.OnAchievedQuest -= OnAchievedQuest;
	}


	IEnumerator OnAchievedQuest(PriveLio.Quest.Quest _quest) {
		QuestBanner banner = BMPool.GetItem("QuestBanner", questBannerRoot).GetComponent<QuestBanner>();

		banner.transform.localPosition = new Vector3(0f, 0f, this.currentZ);
		banner.Set(_quest);

		this.currentZ--;

		// The coroutine waits until the whole sequence, including every fade, has finished before
		// it pools the banner.
		yield return StartCoroutine(CoAnimateBanner(banner).WaitForCompletion());

		BMPool.Abandon(banner.gameObject);

		this.currentZ++;
	}

	Sequence CoAnimateBanner(QuestBanner _banner) {
		Sequence sequence = new Sequence();

		TweenParms parms = new TweenParms()
			.Prop("localPosition", Vector3.down * BANNER_HEIGHT);
		
		sequence.Append(HOTween.To(_banner.transform, 0.7f, parms));
		// Timeline: the 0.7 s slide plus a 2.5 s interval ends at 3.2 s, which is where the fades
		// are inserted, so the sequence ends at 3.7 s.
		sequence.AppendInterval(BANNER_HEIGHT);

		float appendTime = 3.2f;

		foreach (Transform t in _banner.transform.GetComponentsInChildren<Transform>()) {
			Tweener tween = FadeOut(t.gameObject, 0.5f);
			if (tween == null) {
				continue;
			}

			sequence.Insert(appendTime, tween);
		}

		sequence.Play();

		return sequence;
	}

	Tweener FadeOut(GameObject _go, float _duration, float _toAlpha = 0f) {
		object coloredObject = FindColoredObject(_go);

		if (coloredObject != null) {
			// Completing any running tween on this object first stops a reused banner from
			// carrying over an old fade.
			HOTween.Complete(coloredObject);

			Color color = PriveLio.ObjectExt.GetPropValue<Color>(coloredObject, "color");
			color.a = 1f;
			PriveLio.ObjectExt.SetPropValue<Color>(coloredObject, "color", color);

			color.a = _toAlpha;
			TweenParms parms = new TweenParms().Prop("color", color);

			return HOTween.To(coloredObject, _duration, parms);
		}

		return null;
	}

	private object FindColoredObject(GameObject _go) {
		if (_go.gameObject.GetComponent<Renderer>() == null)
			return null;

		if (_go.gameObject.GetComponent<Renderer>().sharedMaterial == null)
			return null;

		var tk2dComp = _go.GetComponent<tk2dBaseSprite>();
		if (tk2dComp != null) {
			return tk2dComp;
		}

		var textComp = _go.GetComponent<tk2dTextMesh>();
		if (textComp != null) {
			return textComp;
		}

		if (_go.GetComponent<Renderer>().sharedMaterial.HasProperty("_Color")) {
			return _go.GetComponent<Renderer>().material;
		}

		return null;
	}
}
