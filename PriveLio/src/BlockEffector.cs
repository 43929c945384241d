/*
 * Plays a pooled block-break particle burst at a tile's position, tinted by block color, then
 * returns itself to the pool once the burst has faded.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using DG.Tweening;
using UnityEngine;

public class BlockEffector : BMRecycler
{
	public ParticleSystem breakParticle;
	public Material[] materials;

	private BoardTile block;

	public void Play(BoardTile t, BLOCKCOLOR color)
	{
		this.block = t;
		this.transform.localPosition = this.block.GetPosition();
		// The materials array is indexed by the BLOCKCOLOR value, so it needs one entry per color,
		// in enum order.
		this.breakParticle.GetComponent<Renderer>().material = this.materials[(int)color];
		this.StartCoroutine(this.Co_Break());
	}

	IEnumerator Co_Break()
	{
		this.breakParticle.gameObject.SetActive(false);
		this.breakParticle.gameObject.SetActive(true);
		this.breakParticle.Stop();
		this.breakParticle.Play();
		// Waiting the emission duration plus the start lifetime lets the last particles die before
		// the object is pooled.
		yield return new WaitForSeconds(breakParticle.main.duration + breakParticle.main.startLifetimeMultiplier);
		this.breakParticle.Stop();
		this.breakParticle.gameObject.SetActive(false);
		BMPool.Abandon(this.gameObject);
	}
}
