/*
 * Holds one PVE gate's data read from a UJObject and turns its stored battle score into a rating.
 * GetScoreLevel maps the score to a level from 1 to 8 using fixed thresholds, and
 * GetScoreShowLevel scales that level into the range 0.125 to 1.
 */
using SelveLix;
using SelveLix.Data;

public class PVEGate
{
	long id;
	string name;
	int requireLevel;
	int state;
	public static readonly int OCCUPIED = 1;
	public static readonly int OPEN = 2;
	public static readonly int LOCK = 3;
	string intro;
	int cateId;
	int mapIndex;
	int pveBatScore;

	public int PveBatScore
	{
		get
		{
			return pveBatScore;
		}
	}

	/// <summary>
	/// Example: level 5 gives 5 / 8 = 0.625, and level 8 gives 1.0.
	/// </summary>
	public float GetScoreShowLevel()
	{
		return (float)this.GetScoreLevel() / 8.0f;
	}

	/// <summary>
	/// The bands include their upper bound. A score of 81 or above gives 8, 71 to 80 gives 7, 56 to
	/// 70 gives 6, 46 to 55 gives 5, 36 to 45 gives 4, 26 to 35 gives 3, and 16 to 25 gives 2. A
	/// score of 15 or below, including negatives, gives 1.
	/// </summary>
	public int GetScoreLevel()
	{
		if (this.pveBatScore > 80)
		{
			return 8;
		}
		else
		{
			if (this.pveBatScore > 70 && this.pveBatScore <= 80)
			{
				return 7;
			}
			else
			{
				if (this.pveBatScore > 55 && this.pveBatScore <= 70)
				{
					return 6;
				}
				else
				{
					if (this.pveBatScore > 45 && this.pveBatScore <= 55)
					{
						return 5;
					}
					else
					{
						if (this.pveBatScore > 35 && this.pveBatScore <= 45)
						{
							return 4;
						}
						else
						{
							if (this.pveBatScore > 25 && this.pveBatScore <= 35)
							{
								return 3;
							}
							else
							{
								if (this.pveBatScore > 15 && this.pveBatScore <= 25)
								{
									return 2;
								}
							}
						}

					}
				}
			}
		}
		return 1;
	}

	public void LoadFromUJObject(UJObject param)
	{
		this.id = param.GetLong("id");
		this.name = param.GetUtfString("name");
		this.requireLevel = param.GetInt("level");
		this.state = param.GetInt("mstate");
		this.intro = param.GetUtfString("story");
		this.cateId = param.GetInt("chapt");
		this.mapIndex = param.GetInt("secti");
		this.pveBatScore = param.GetInt("hscore");
	}
	public long Id
	{
		get
		{
			return id;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public int RequireLevel
	{
		get
		{
			return requireLevel;
		}
	}

	public int State
	{
		get
		{
			return state;
		}
	}

	public string Intro
	{
		get
		{
			return intro;
		}
	}

	public int CateId
	{
		get
		{
			return cateId;
		}
	}

	public int MapIndex
	{
		get
		{
			return mapIndex;
		}
	}
}
