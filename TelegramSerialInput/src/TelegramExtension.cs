/*
 * Holds three integer codes attached to a telegram and converts them to and from JSON, XML and the
 * serialization writer. The readers map each known tag to one code. The writer emits only non-zero
 * codes, so a zero code is absent from the output and reads back as the default zero.
 */
using System.Collections.Generic;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Xml;

internal sealed class TelegramExtension : ITelegramExtension, IBosMonSerializable
{
	private int primaryCode;

	private int tertiaryCode;

	private int secondaryCode;

	public string ExtensionName => Constants.ExtensionName;

	public bool StoreInStorage => true;

	public int GetPrimaryCode()
	{
		return primaryCode;
	}

	public void SetPrimaryCode(int value)
	{
		primaryCode = value;
	}

	public int GetTertiaryCode()
	{
		return tertiaryCode;
	}

	public void SetTertiaryCode(int value)
	{
		tertiaryCode = value;
	}

	public int GetSecondaryCode()
	{
		return secondaryCode;
	}

	public void SetSecondaryCode(int value)
	{
		secondaryCode = value;
	}

	/// <summary>
	/// Returns null for null input or when no known key parsed as an integer; unknown keys are
	/// ignored and a repeated key overwrites the earlier value. For example, HeaderTypeTag "5" plus
	/// an unknown key gives primary code 5, while only ComPortNumberTag "abc" gives null.
	/// </summary>
	public static TelegramExtension FromJson(BosMon.Utils.JsonObject json)
	{
		TelegramExtension extension = new TelegramExtension();
		bool flag = false;
		if (json != null)
		{
			foreach (KeyValuePair<string, object> item in json)
			{
				string text = item.Value.ToString();
				string key = item.Key;
				int result;
				if (!(key == Constants.HeaderTypeTag))
				{
					if (key == Constants.ComPortNumberTag)
					{
						if (int.TryParse(text, out result))
						{
							extension.SetSecondaryCode(result);
							flag = true;
						}
					}
					else if (key == Constants.StopBitTag && int.TryParse(text, out result))
					{
						flag = true;
						extension.SetTertiaryCode(result);
					}
				}
				else if (int.TryParse(text, out result))
				{
					extension.SetPrimaryCode(result);
					flag = true;
				}
			}
		}
		if (flag)
		{
			return extension;
		}
		return null;
	}

	/// <summary>
	/// Same rules as FromJson, applied to the node's direct child nodes by name and value.
	/// </summary>
	public static TelegramExtension FromXml(FastXMLNode node)
	{
		TelegramExtension extension = new TelegramExtension();
		bool flag = false;
		if (node != null)
		{
			foreach (FastXMLNode subNode in node.SubNodes)
			{
				string name = subNode.Name;
				int result;
				if (!(name == Constants.HeaderTypeTag))
				{
					if (name == Constants.ComPortNumberTag)
					{
						if (int.TryParse(subNode.Value, out result))
						{
							extension.SetSecondaryCode(result);
							flag = true;
						}
					}
					else if (name == Constants.StopBitTag && int.TryParse(subNode.Value, out result))
					{
						flag = true;
						extension.SetTertiaryCode(result);
					}
				}
				else if (int.TryParse(subNode.Value, out result))
				{
					extension.SetPrimaryCode(result);
					flag = true;
				}
			}
		}
		if (flag)
		{
			return extension;
		}
		return null;
	}

	public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
	{
		// A null info, or one whose Numeric is false, selects the plain tag names; Numeric true
		// selects the Json variants.
		bool flag = info?.Numeric ?? false;
		writer.Begin();
		// With all three codes zero, nothing is written between Begin and End, and reading such an
		// empty object back gives null.
		if (primaryCode != 0)
		{
			writer.Write(flag ? Constants.HeaderTypeTagJson : Constants.HeaderTypeTag, primaryCode);
		}
		if (secondaryCode != 0)
		{
			writer.Write(flag ? Constants.ComPortNumberTagJson : Constants.ComPortNumberTag, secondaryCode);
		}
		if (tertiaryCode != 0)
		{
			writer.Write(flag ? Constants.StopBitTagJson : Constants.StopBitTag, tertiaryCode);
		}
		writer.End();
	}

	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
	{
		string result;
		if (info != null)
		{
			result = (info.Numeric ? Constants.ExtensionNameJson : Constants.ExtensionName);
		}
		else
		{
			result = Constants.ExtensionName;
		}
		return result;
	}
}
