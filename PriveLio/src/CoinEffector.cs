/*
 * Flies a pooled coin from a local start point, at z -21, to a world target over one second, runs
 * SetCoin, then returns the coin to the pool.
 */
using System;
using PriveLio;
using DG.Tweening;
using UnityEngine;

public class CoinEffector : BMRecycler
{
	public tk2dSprite coin;
	public Action SetCoin;

	public void Play(Vector3 from, Vector3 to)
	{
		this.transform.localScale = Vector3.one;
		this.transform.localPosition = from.SetZ(-21);
		this.transform.DOMove(to, 1f).OnComplete(() =>
		{
			if (SetCoin != null)
				SetCoin();
			BMPool.Abandon(this.gameObject);
		});
	}
}
