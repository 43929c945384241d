/*
 * A pooled board cell that stores its grid Point, color, movement state and ivy/ice overlay flags,
 * and computes its local position from the Point. ChangeTo decodes a level value: the tens digit
 * picks the overlay (1 ivy, 2 ice) and the ones digit the color, so 23 gives color 3 with ice and
 * 7 gives color 7 with no overlay. Board reads color and blockState to find matches and to wait
 * for moves to end.
 */
using UnityEngine;
using DG.Tweening;

public class BoardTile : BMRecycler{	
	public tk2dSprite block;	
	public BLOCKCOLOR color;
	Point point;
	public BlockState blockState;
	public tk2dSprite ivyImg;
	public tk2dSprite iceImg;
	public bool isIvy;
	public bool isIce;



	public Point Point{
		get{
			return point;	
		}
		// Renaming the GameObject here keeps its name "boardTile(x,y)" in step with every swap.
		set{
			point = value;	
			name = "boardTile("+point.x+","+point.y+")";
		}
	}

	/// <summary>
	/// The tile is moved straight to its grid position, without a tween.
	/// </summary>
	public void Init(Point p, BLOCKCOLOR c)
	{		
		this.Point = p;
		blockState = BlockState.IDLE;
		color = BLOCKCOLOR.NONE;
		block.gameObject.SetActive(false);
		ivyImg.gameObject.SetActive(false);
		iceImg.gameObject.SetActive(false);
		isIvy = false;
		isIce = false;
		ChangeTo(c);
		transform.localPosition = GetPosition();
	}

	public void ChangeTo(BLOCKCOLOR b)
	{		
		if(b != BLOCKCOLOR.NONE)
		{
			// Values below 10 give 0 here, so no overlay; tens digits other than 1 or 2 are
			// ignored.
			int frontColor = (int)b/10;
			int backColor = ((int)b >= 10)? (int)b%10 : (int)b;
			color = (BLOCKCOLOR)backColor;
			block.gameObject.SetActive(true);
			block.spriteName = CommonData.SPRITE_NAME[color];
	
			ivyImg.gameObject.SetActive(false);
			iceImg.gameObject.SetActive(false);
			isIvy = false;
			isIce = false;

			if(frontColor == 1)
			{
				ivyImg.gameObject.SetActive(true);
				isIvy = true;
			}
			else if(frontColor == 2)
			{
				iceImg.gameObject.SetActive(true);
				isIce = true;
			}
		}
		else
		{
			color = BLOCKCOLOR.NONE;
			block.gameObject.SetActive(false);
			ivyImg.gameObject.SetActive(false);
			iceImg.gameObject.SetActive(false);
			isIvy = false;
			isIce = false;
		}
	}

	/// <summary>
	/// Shows the overlay with no block; since color is NONE, matching and IsClear treat the cell as
	/// empty.
	/// </summary>
	public void ChangeToIvy()
	{
		color = BLOCKCOLOR.NONE;
		block.gameObject.SetActive(false);
		ivyImg.gameObject.SetActive(true);
		isIvy = true;
		iceImg.gameObject.SetActive(false);
		isIce = false;
	}

	public void ChangeToIce()
	{
		color = BLOCKCOLOR.NONE;
		block.gameObject.SetActive(false);
		iceImg.gameObject.SetActive(true);
		isIce = true;
		ivyImg.gameObject.SetActive(false);
		isIvy = false;
	}

	/// <summary>
	/// x grows rightward and y shrinks downward by one block per step from INITX/INITY; Z is row
	/// minus Y, so with Y of 6, row 0 gets -6 and row 5 gets -1.
	/// </summary>
	public Vector3 GetPosition()
	{	
		int diff = Point.y - CommonData.Y;
		return new Vector3(CommonData.INITX+CommonData.BLOCKBOUNDX*Point.x, CommonData.INITY-CommonData.BLOCKBOUNDY*Point.y, diff);
	}

	/// <summary>
	/// Plays the locked sound and rocks the tile to -5 and +5 degrees, then back to 0, over 0.4 s.
	/// </summary>
	public void Shaking()
	{
		BMSoundHelper.Play("17_locked block");

		Sequence sequence = DOTween.Sequence();
		Vector3 v3 = Vector3.zero;
		sequence.Append(transform.DORotate(v3.SetZ(-5.0f),0.1f,RotateMode.Fast));
		sequence.Append(transform.DORotate(v3.SetZ(5.0f),0.2f,RotateMode.Fast));
		sequence.Append(transform.DORotate(v3.SetZ(0),0.1f,RotateMode.Fast));
		sequence.Play();
	}
}
