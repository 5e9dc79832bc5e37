/*
 * Runs a countdown on a launched ball that recolors it as time runs out, then blows it up and
 * destroys it. OnLaunchBall starts DeathAfterTime with a random duration. DieAfterTimer then
 * resolves the renderer and trail for the ball's type, sets the starting color, and steps the
 * timer down, recoloring through ColorBall until it reaches zero. The lifecycle methods only
 * forward to Football.
 */
using UnityEngine;
using System.Collections;

public class SuddenDeathBall : Football
{
	/// <summary>
	/// Seconds left; MaxTimer keeps the starting value so the remaining fraction can be computed.
	/// </summary>
	private float SuddenDeathTimer;
	private float MaxTimer;
	private SpriteRenderer ChildRenderer;
	/// <summary>
	/// Toggled on each call in the final phase to alternate between two colors.
	/// </summary>
	private bool flipFlop = false;
	private TrailRenderer trail;

	void	Start()
	{
		base.Start();
	}
	
	void 	Update()
	{
		base.Update();
	}
	
	void 	OnEnable()
	{
		base.OnEnable();
	}
	
	void 	OnDisable()
	{
		base.OnDisable();
	}
	
	void 	OnDestroy()
	{
		StopCoroutine(DieAfterTimer());
	}
	
	public void DeathAfterTime(float time)
	{
		SuddenDeathTimer = time;
		MaxTimer = time;
		StartCoroutine(DieAfterTimer());
	}
	
	IEnumerator DieAfterTimer()
	{
		// Renderers are looked up once and cached: plain and basketball sudden death balls draw on
		// their first child, puck and American football on the root. Light-weight balls hide their
		// trail and never recolor it.
		if(ChildRenderer == null)
		{
			if(_BallType == BallType.SuddenDeath)
			{
				ChildRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
			}
			else if(_BallType == BallType.PuckSuddenDeath)
			{
				ChildRenderer = GetComponent<SpriteRenderer>();
				trail = GetComponentInChildren<TrailRenderer>();
				if(lightWeight == true)
				{
					trail.gameObject.SetActive(false);
				}
			}
			else if(_BallType == BallType.AmericanFootballSuddenDeath)
			{
				ChildRenderer = GetComponent<SpriteRenderer>();
				trail = GetComponentInChildren<TrailRenderer>();
				if(lightWeight == true)
				{
					trail.gameObject.SetActive(false);
				}
			}
			else if(_BallType == BallType.BasketballSuddenDeath)
			{
				ChildRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
				trail = GetComponentInChildren<TrailRenderer>();
				if(lightWeight == true)
				{
					trail.gameObject.SetActive(false);
				}
			}
		}

		if(_BallType == BallType.SuddenDeath)
		{
			ChildRenderer.color = new Color (1f, 0.73333335f, 0f);
		}
		else if(_BallType == BallType.PuckSuddenDeath)
		{
			ChildRenderer.color = new Color (0.8980392f, 0.65882355f, 1f);
			if(lightWeight == false)
			{
				trail.material.SetColor("_Color", new Color (0.8980392f, 0.65882355f, 1f));
			}
		}
		else if(_BallType == BallType.AmericanFootballSuddenDeath)
		{
			ChildRenderer.color = new Color (0.8980392f, 0.65882355f, 1f);
			if(lightWeight == false)
			{
				trail.material.SetColor("_Color", new Color (0.8980392f, 0.65882355f, 1f));
			}
		}
		else if(_BallType == BallType.BasketballSuddenDeath)
		{
			ChildRenderer.color = new Color (1f, 1f, 1f);
			if(lightWeight == false)
			{
				trail.material.SetColor("_Color", new Color (1f, 1f, 1f));
			}
		}

		// The timer drops in 0.4 s steps until under 0.5 s remain, then in 0.05 s steps. Starting
		// from 8, it goes 8, 7.6 and so on down to about 0.4, then 0.35, 0.3 and on to zero. Color
		// updates on every step, flashing once under 0.2 s remain.
		while(SuddenDeathTimer > 0)
		{
			if(SuddenDeathTimer > 0f)
				ColorBall(SuddenDeathTimer/MaxTimer);
			if(SuddenDeathTimer < 0.5f)
			{
				SuddenDeathTimer-=0.05f;
				yield return new WaitForSeconds(0.05f);
			}
			else
			{
				SuddenDeathTimer-=0.4f;
				yield return new WaitForSeconds(0.4f);
			}
		}
		
		// The ball object is destroyed after the explosion, ending this coroutine with it. When
		// EventDates.IsHalloween is true, an extra sound plays with randomized arguments.
		GetComponent<BallExplosion>().Explode(5000);
		if(EventDates.IsHalloween())
		{
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("witch_laugh", Random.Range(0.6f, 0.8f), Random.Range(0.8f, 1.1f), 0, false);
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// fraction is remaining time over starting time, running from 1 down toward 0, and each
	/// channel blends linearly. For the plain ball, green is fraction × 187/255: about 0.73 at the
	/// start and 0.37 at half time. Below 0.2 s left, it instead alternates between two fixed
	/// colors on each call.
	/// </summary>
	private void ColorBall(float fraction)
	{
		Color newColor = ChildRenderer.color;
		
		if(SuddenDeathTimer < 0.2f)
		{
			flipFlop = !flipFlop;
			if(flipFlop)
			{
				if(_BallType == BallType.SuddenDeath)
				{
					newColor = Color.white;
				}
				if(_BallType == BallType.PuckSuddenDeath)
				{
					newColor = Color.black;
				}
				if(_BallType == BallType.AmericanFootballSuddenDeath)
				{
					newColor = Color.white;
				}
				if(_BallType == BallType.BasketballSuddenDeath)
				{
					newColor = Color.white;
				}
			}
			else
			{
				if(_BallType == BallType.SuddenDeath)
				{
					newColor = Color.red;
				}
				if(_BallType == BallType.PuckSuddenDeath)
				{
					newColor = new Color (1f, 0.34509805f, 0.43529412f);
					if(lightWeight == false)
					{
						trail.material.SetColor("_Color", new Color (1f, 0.34509805f, 0.43529412f));
					}
				}
				if(_BallType == BallType.AmericanFootballSuddenDeath)
				{
					newColor = new Color (1f, 0.34509805f, 0.43529412f);
					if(lightWeight == false)
					{
						trail.material.SetColor("_Color", new Color (1f, 0.34509805f, 0.43529412f));
					}
				}
				if(_BallType == BallType.BasketballSuddenDeath)
				{
					newColor = new Color (1f, 0.6117647f, 0.2f);
					if(lightWeight == false)
					{
						trail.material.SetColor("_Color", new Color (1f, 0.6117647f, 0.2f));
					}
				}
			}
		}
		else
		{
			if(_BallType == BallType.SuddenDeath)
			{
				newColor = new Color(1f, fraction * 187f / 255f, 0f);
			}
			if(_BallType == BallType.PuckSuddenDeath)
			{
				newColor = new Color(1f, (80f * fraction + 88f)/255f, (144f * fraction + 111f) / 255f);
				if(lightWeight == false)
				{
					trail.material.SetColor("_Color", new Color(1f, (80f * fraction + 88f)/255f, (144f * fraction + 111f) / 255f));
				}
			}
			if(_BallType == BallType.BasketballSuddenDeath)
			{
				newColor = new Color(1f, (99f * fraction + 156f)/255f, (204f * fraction + 51f) / 255f);
				if(lightWeight == false)
				{
					trail.material.SetColor("_Color", new Color(1f, (99f * fraction + 156f)/255f, (204f * fraction + 51f) / 255f));
				}
			}
			if(_BallType == BallType.AmericanFootballSuddenDeath)
			{
				newColor = new Color(1f, (80f * fraction + 88f)/255f, (144f * fraction + 111f) / 255f);
				if(lightWeight == false)
				{
					trail.material.SetColor("_Color", new Color(1f, (80f * fraction + 88f)/255f, (144f * fraction + 111f) / 255f));
				}
			}
		}
		ChildRenderer.color = newColor;
	}

	/// <summary>
	/// The plain sudden death ball draws its child one step below the given order; the root
	/// renderer always takes the order itself.
	/// </summary>
	public override void SetSortingOrder(int sortingOrder)
	{
		if(_BallType == BallType.SuddenDeath)
		{
			transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = sortingOrder-1;
		}
		{
			GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
		}
	}

	public override void OnLaunchBall()
	{
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("launch_of_sudden_death_balls", 0.75f, 1f, 0f, false);
		// Random.Range with ints excludes the upper bound, so the fuse is 8 to 14 whole seconds.
		DeathAfterTime(Random.Range( 8, 15));
	}

	public override void LightWeight()
	{
		base.LightWeight();
	}
}
