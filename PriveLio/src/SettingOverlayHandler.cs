/*
 * An empty overlay handler: entering, leaving and data exchange do nothing.
 */
using PriveLio;
using UnityEngine;

public class SettingOverlayHandler : MonoBehaviour, IUIOverlay
{
	public void DoDataExchange()
	{
	}

	public void OnEnterUIOveray(object param)
	{
	}

	public void OnLeaveUIOveray()
	{
	}

}
