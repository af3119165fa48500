/*
 * Sends an empty CollisionInfo to the nearest ancestor EffectSettings when the object starts, and
 * again each time it is re-enabled.
 */
using UnityEngine;

public class OnStartSendCollision : MonoBehaviour 
{
	private EffectSettings effectSettings;
	private bool isInitialized;

	/// <summary>
	/// Climbs one parent per call and searches that parent's whole subtree, stopping at the first
	/// match; past the root, effectSettings stays null.
	/// </summary>
	void GetEffectSettingsComponent(Transform tr){

		Transform RootEffectTransform = tr.parent;
		if (RootEffectTransform != null)
		{
			effectSettings = RootEffectTransform.GetComponentInChildren<EffectSettings>();
			if(effectSettings==null)
				GetEffectSettingsComponent(RootEffectTransform.transform);
		}
	}

	void Start()
	{
		GetEffectSettingsComponent(transform);
		effectSettings.OnCollisionHandler(new CollisionInfo());
		isInitialized = true;

	}

	void OnEnable()
	{
		// Unity runs OnEnable before Start, so this flag keeps the first enable from using
		// effectSettings before the lookup.
		if(isInitialized)
			effectSettings.OnCollisionHandler(new CollisionInfo());
	}

}
