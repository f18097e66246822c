/*
 * Checks PlatformGameBoolCollection, which holds one bool per platform and game. TryGetValue finds
 * only a pair that SetValue stored. A null platform or game throws ArgumentNullException in both
 * calls. XmlSerializer writes the collection and reads back Values, a map from each platform to a
 * map from each game to its value.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnrealFrontend;
using Xunit;

public class PlatformGameBoolCollectionTests
{
	[Fact]
	public void SetValueIsReadBackPerPlatformAndGame()
	{
		PlatformGameBoolCollection Collection = new PlatformGameBoolCollection();
		bool Value;
		Assert.False(Collection.TryGetValue("PC", "ExampleGame", out Value));

		Collection.SetValue("PC", "ExampleGame", true);
		Assert.True(Collection.TryGetValue("PC", "ExampleGame", out Value));
		Assert.True(Value);
		// Sharing only the platform or only the game is not enough: both must match.
		Assert.False(Collection.TryGetValue("PC", "OtherGame", out Value));
		Assert.False(Collection.TryGetValue("Xbox360", "ExampleGame", out Value));

		Assert.Throws<ArgumentNullException>(() => Collection.SetValue(null, "ExampleGame", true));
		Assert.Throws<ArgumentNullException>(() => Collection.SetValue("PC", null, true));
		Assert.Throws<ArgumentNullException>(() => Collection.TryGetValue(null, "ExampleGame", out Value));
		Assert.Throws<ArgumentNullException>(() => Collection.TryGetValue("PC", null, out Value));
	}

	[Fact]
	public void RoundTripsThroughXml()
	{
		PlatformGameBoolCollection Collection = new PlatformGameBoolCollection();
		Collection.SetValue("PC", "ExampleGame", true);
		Collection.SetValue("PC", "OtherGame", false);
		Collection.SetValue("PS3", "ExampleGame", true);

		XmlSerializer Serializer = new XmlSerializer(typeof(PlatformGameBoolCollection));
		StringWriter Writer = new StringWriter();
		Serializer.Serialize(Writer, Collection);
		PlatformGameBoolCollection Read = (PlatformGameBoolCollection)Serializer.Deserialize(new StringReader(Writer.ToString()));

		// Three values under two platforms read back as two inner maps, and the false value is
		// kept as a stored entry rather than dropped.
		Assert.Equal(2, Read.Values.Count);
		Assert.Equal(2, Read.Values["PC"].Count);
		Assert.True(Read.Values["PC"]["ExampleGame"]);
		Assert.False(Read.Values["PC"]["OtherGame"]);
		Assert.True(Read.Values["PS3"]["ExampleGame"]);
	}
}
