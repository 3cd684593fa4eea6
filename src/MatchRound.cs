/*
 * Describes one duel round: its type decides how many circle types it holds, how they are drawn
 * and its duel and penalty timings. The one-argument constructor rolls the circles at random.
 * FromDictionary and the two-argument constructor rebuild a round from given circles, and
 * ToDictionary writes type and circles out as ints. Timings are always recomputed from the type,
 * so only type and circles pass through the dictionaries.
 */
using System.Collections.Generic;

[System.Serializable]
public class MatchRound
{
	public enum Type
	{
		RandomCircles,
		OneCircle,
		RepeatedCircle
	}

	public Type roundType;
	public List<CircleBoxType> circles;
	public float duelTime;
	public float actionTime;
	public float penaltyTime;
	/// <summary>
	/// Neither constructor sets failTime, so each round starts with this default.
	/// </summary>
	public float failTime = 9999;

	public MatchRound(Type roundType)
	{
		this.roundType = roundType;
		duelTime = DuelTime(roundType);
		actionTime = ActionTime(roundType);
		penaltyTime = PenaltyTime(roundType);
		// Circles are drawn last because CreateRandomCircles and CreateRepeatedCircle read the
		// roundType field, which must already be assigned.
		circles = CreateCircles(roundType);
	}

	public MatchRound(Type roundType, List<CircleBoxType> circles)
	{
		this.roundType = roundType;
		duelTime = DuelTime(roundType);
		actionTime = ActionTime(roundType);
		penaltyTime = PenaltyTime(roundType);
		this.circles = circles;
	}

	public static MatchRound FromDictionary(Dictionary<string, object> dict)
	{
		// Convert.ToInt32 accepts any boxed numeric type, such as long or double, and the
		// resulting int is cast straight to Type.
		Type roundType = (Type)System.Convert.ToInt32(dict["roundType"]);

		List<CircleBoxType> circles = new List<CircleBoxType>();
		// A missing key throws; a value that is not a List<object> leaves circlesList null, and
		// the loop then throws.
		var circlesList = dict["circles"] as List<object>;
		for (int i = 0; i < circlesList.Count; i++)
			circles.Add((CircleBoxType)System.Convert.ToInt32(circlesList[i]));

		return new MatchRound(roundType, circles);
	}

	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("roundType", (int)roundType);

		// Each circle is stored under its index as a string key, so three circles give keys "0",
		// "1" and "2" holding the enum values as ints.
		Dictionary<string, object> circlesDict = new Dictionary<string, object>();
		for (int i = 0; i < circles.Count; i++)
			circlesDict[i.ToString()] = (int)circles[i];

		dict.Add("circles", circlesDict);

		return dict;
	}

	private List<CircleBoxType> CreateCircles(Type roundType)
	{
		switch (roundType)
		{
			case Type.RandomCircles:
				return CreateRandomCircles();
			case Type.OneCircle:
				return CreateOneCircle();
			case Type.RepeatedCircle:
				return CreateRepeatedCircle();
		}

		// Reached only when roundType is none of the three named values; NumCircles then returns
		// 0, so the result is an empty list.
		return CreateRandomCircles();
	}

	private List<CircleBoxType> CreateRandomCircles()
	{
		List<CircleBoxType> circleBoxTypes = new List<CircleBoxType>();

		int numberCircleBoxTypes = CircleBox.numberCircleBoxTypes;

		for (int i = 0; i < NumCircles(roundType); i++)
		{
			// The int overload of Range excludes its maximum, so each pick lies between 0 and
			// numberCircleBoxTypes - 1.
			int randomCircleBox = UnityEngine.Random.Range(0, numberCircleBoxTypes);
			circleBoxTypes.Add((CircleBoxType)randomCircleBox);
		}
		return circleBoxTypes;
	}

	private List<CircleBoxType> CreateOneCircle()
	{
		List<CircleBoxType> circleBoxTypes = new List<CircleBoxType>();
		circleBoxTypes.Add( (CircleBoxType) UnityEngine.Random.Range(0, CircleBox.numberCircleBoxTypes));
		return circleBoxTypes;
	}

	private List<CircleBoxType> CreateRepeatedCircle()
	{
		List<CircleBoxType> circleBoxTypes = new List<CircleBoxType>();

		// One type is drawn once and repeated, so all eight circles match.
		int circleBoxType = UnityEngine.Random.Range(0, CircleBox.numberCircleBoxTypes);
		for (int i = 0; i < NumCircles(roundType); i++)
			circleBoxTypes.Add((CircleBoxType) circleBoxType);

		return circleBoxTypes;
	}

	#region Params per round
	/// <summary>
	/// CreateOneCircle does not call this; the counts matter only for the random and repeated
	/// builders, and any unknown type gets 0.
	/// </summary>
	private int NumCircles(Type type)
	{
		int numCircles = 0;

		switch (type)
		{
			case Type.RandomCircles:
				numCircles = 8;
				break;
			case Type.OneCircle:
				numCircles = 1;
				break;
			case Type.RepeatedCircle:
				numCircles = 8;
				break;
		}

		return numCircles;
	}

	private float DuelTime(Type type)
	{
		float timeToCompleteTask = 0;

		switch (type)
		{
			case Type.RandomCircles:
				timeToCompleteTask = 5;
				break;
			case Type.OneCircle:
				timeToCompleteTask = 2;
				break;
			case Type.RepeatedCircle:
				timeToCompleteTask = 4;
				break;
		}

		// ActionTime returns 0, so the duel time is 5 for RandomCircles, 2 for OneCircle, 4 for
		// RepeatedCircle and 0 for any other value.
		return timeToCompleteTask + ActionTime(type);
	}

	private float ActionTime(Type type)
	{
		return 0;
	}

	private float PenaltyTime(Type type)
	{
		switch (type)
		{
			case Type.RandomCircles:
				return 0.1f;
			case Type.OneCircle:
				return 0.5f;
			case Type.RepeatedCircle:
				return 0.1f;
		}

		return 0;
	}

	#endregion
}
