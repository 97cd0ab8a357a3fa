/*
 * A collectible that is drawn toward the rocket and consumed on contact. Each frame, Update
 * measures the squared 2D distance from the item to a point 20 units above the rocket. Within the
 * inner radius the item is collected, within the outer radius it homes in, and otherwise it falls
 * with ObjectBase's default movement. Coins add to the controller's count, while Iron and Dash are
 * passed to the rocket.
 */
using UnityEngine;

public class Item : ObjectBase
{
	public
	enum Type
	{
		None = 0,
		Coin,
		Iron,
		Dash,
	}

	RocketController _rocket;

	[SerializeField]
	Type _type = Type.Coin;

	public Type type
	{
		get
		{
			return _type;
		}
	}


	/// <summary>
	/// Finds the object named "Rocket" on first use and caches its component; it returns null while
	/// no such object exists, and Update treats that case as plain falling.
	/// </summary>
	public RocketController rocket
	{
		get
		{
			if (_rocket != null) return _rocket;
			
			GameObject obj = GameObject.Find("Rocket");
			if (obj == null) return null;
			
			_rocket = obj.GetComponent<RocketController>();
			
			return _rocket;
		}
	}


	/// <summary>
	/// Sets the icon for the given type. Coin gets no frame sprite, and None changes only the
	/// stored type.
	/// </summary>
	public void SetType(Type type)
	{
		_type = type;
		switch (type)
		{
		case Type.Coin:
			SetSpriteByName("coin1");
			break;

		case Type.Iron:
			SetSpriteByName("ironicon");
			SetFrameSpriteByName("ironicon2");
			break;

		case Type.Dash:
			SetSpriteByName("dash1");
			SetFrameSpriteByName("dash2");
			break;
		}
	}

	protected void SetFrameSpriteByName(string name)
	{
		Transform t = transform.FindChild("ItemFrame");
		if (t == null) return;

		exSprite sprite = t.GetComponent<exSprite>();

		
		sprite.SetSprite( sprite.atlas, sprite.atlas.GetIndexByName(name), false );
	}


	protected override void Update()
	{
		if (rocket == null || gameController.isGameOver)
		{
			base.Update();
			return;
		}

		Vector3 pos = transform.position;

		Vector3 rPos = rocket.transform.position + new Vector3(0, 20, 0);

		// Squared distance in x and y only, so the thresholds 300 and 700 correspond to radii of
		// about 17.3 and 26.5 units.
		float dis = (pos.x - rPos.x) * (pos.x - rPos.x)
					 + (pos.y - rPos.y) * (pos.y - rPos.y);

		if (dis < 300)
		{
			switch (type)
			{
			case Type.Coin:
				gameController.addCoin(1);
				break;

			case Type.Iron:
			case Type.Dash:
				rocket.InvokeItem(type);
				break;
			}

			gameObject.SetActive(false);
		}
		else if (dis < 700)
		{
			// Homes in at 300 units per second; base.Update is skipped here, so scrolling and the
			// fall-off check do not apply while the item is attracted.
			transform.position += (rPos - pos).normalized * 300 * Time.deltaTime;
		}
		else
		{
			base.Update();
		}
	}

}
