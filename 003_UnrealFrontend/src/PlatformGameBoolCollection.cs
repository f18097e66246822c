/*
 * Stores one bool per platform and game in a two-level dictionary keyed first by platform, then by
 * game, and exposes it whole through Values for serialization. TryGetValue reads and SetValue
 * writes; both reject null keys and create an inner dictionary for an unseen platform.
 */
using System;
using UnrealControls;

namespace UnrealFrontend
{
	[Serializable()]
	public class PlatformGameBoolCollection
	{
		public SerializableDictionary<string, SerializableDictionary<string, Boolean>> Values
		{
			get
			{
				return mInternalDictionary;
			}
			set
			{
				// A null assignment is ignored, so mInternalDictionary never becomes null and the
				// lookups below need no null check.
				if (value != null)
				{
					mInternalDictionary = value;
				}
			}
		}

		public bool TryGetValue(string Platform, string Game, out bool Value)
		{
			if (Platform == null)
			{
				throw new ArgumentNullException("Platform");
			}
			if (Game == null)
			{
				throw new ArgumentNullException("Game");
			}

			Value = false;
			SerializableDictionary<string, Boolean> GameValues;
			if (mInternalDictionary.TryGetValue(Platform, out GameValues))
			{
				if (GameValues.TryGetValue(Game, out Value))
				{
					return true;
				}
			}
			else
			{
				// A failed lookup still adds an empty entry for an unknown platform, so reading
				// can change what Values holds.
				mInternalDictionary[Platform] = new SerializableDictionary<string, bool>();
			}
			return false;
		}

		public void SetValue(string Platform, string Game, bool Value)
		{
			if (Platform == null)
			{
				throw new ArgumentNullException("Platform");
			}
			if (Game == null)
			{
				throw new ArgumentNullException("Game");
			}

			SerializableDictionary<string, Boolean> GameValues;
			if (!mInternalDictionary.TryGetValue(Platform, out GameValues))
			{
				GameValues = new SerializableDictionary<string, bool>();
				mInternalDictionary[Platform] = GameValues;
			}
			GameValues[Game] = Value;
		}

		SerializableDictionary<string, SerializableDictionary<string, Boolean>> mInternalDictionary = new SerializableDictionary<string, SerializableDictionary<string, Boolean>>();
	}
}
