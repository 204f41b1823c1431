/*
 * Builds a cosmetic reward from a parsed dictionary, reading a customization type, a name and a
 * data string from fixed keys after the base RewardData constructor has taken the same dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomizationRewardData : RewardData
{
	private const string TYPE_KEY = "type";
	private const string NAME_KEY = "name";
	private const string DATA_KEY = "data";
	
	public override RewardType DataRewardType
	{
		get
		{
			return RewardType.Cosmetic;
		}
	}

	public CustomizationType Type
	{
		get;
		private set;
	}

	public string Name
	{
		get;
		private set;
	}

	public string Data
	{
		get;
		private set;
	}

	public CustomizationRewardData(Dictionary<string, object> data) : base(data)
	{
		// The type is stored in the dictionary as an integer and is cast to CustomizationType by
		// its numeric value.
		Type = (CustomizationType)DictUtils.AssertValueForKey<int>(data, TYPE_KEY);
		Name = DictUtils.AssertValueForKey<string>(data, NAME_KEY);
		Data = DictUtils.AssertValueForKey<string>(data, DATA_KEY);
	}
}
