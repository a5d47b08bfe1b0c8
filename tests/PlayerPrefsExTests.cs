/*
 * Checks PlayerPrefsEx by writing values through it and reading them back, and by reading the raw
 * PlayerPrefs strings it stores. The types covered are bools, vectors, number arrays, string
 * arrays and lists, and string-to-int dictionaries. The tests also pin down how each getter treats
 * a missing key, how an empty input is written, and what happens when a separator appears inside a
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerPrefsExTests : GameTest
{
    [Fact]
    public void BoolsAndVectorsRoundTripAndMissingOnesReadFalseOrThrow()
    {
        PlayerPrefsEx.SetBool("b", true);
        PlayerPrefsEx.SetVector3("v", new Vector3(1.5f, -2, 3.25f));
        Assert.True(PlayerPrefsEx.GetBool("b"));
        // A missing bool reads as false.
        Assert.False(PlayerPrefsEx.GetBool("missing"));
        Assert.Equal(new Vector3(1.5f, -2, 3.25f), PlayerPrefsEx.GetVector3("v"));
        // A missing vector throws instead of returning a default.
        Assert.Throws<IndexOutOfRangeException>(() => PlayerPrefsEx.GetVector3("missing"));
    }

    [Fact]
    public void NumberArraysRoundTripAndKeepTheirEdgeCases()
    {
        PlayerPrefsEx.SetFloatArray("f", new[] { 0.5f, -1.25f });
        // Setting an empty float array writes nothing, so the earlier two values are still read
        // back.
        PlayerPrefsEx.SetFloatArray("f", new float[0]);
        Assert.Equal(new[] { 0.5f, -1.25f }, PlayerPrefsEx.GetFloatArray("f"));
        Assert.Empty(PlayerPrefsEx.GetFloatArray("missing"));
        // Floats are stored as one comma-joined string.
        Assert.Equal("0.5,-1.25", PlayerPrefs.GetString("f"));

        PlayerPrefsEx.SetIntArray("i", new[] { 1, 2, 3 });
        PlayerPrefsEx.ExchangeIntArray("i", 1, 9);
        // Exchanging in a missing key does not create that key.
        PlayerPrefsEx.ExchangeIntArray("missing", 0, 9);
        // GetIntArray parses the stored string it is given, not a key, unlike GetFloatArray and
        // GetLongArray.
        Assert.Equal(new[] { 1, 9, 3 }, PlayerPrefsEx.GetIntArray(PlayerPrefs.GetString("i")));
        Assert.False(PlayerPrefs.HasKey("missing"));
        // Index 3 is past the three stored ints, so the exchange throws.
        Assert.Throws<IndexOutOfRangeException>(() => PlayerPrefsEx.ExchangeIntArray("i", 3, 0));
        // An empty string throws FormatException rather than giving an empty array.
        Assert.Throws<FormatException>(() => PlayerPrefsEx.GetIntArray(""));

        // A value beyond the int range must survive the round trip as a long.
        PlayerPrefsEx.SetLongArray("l", new[] { 10000000000L, 2 });
        PlayerPrefsEx.ExchangeLongArray("l", 1, -3);
        Assert.Equal(new[] { 10000000000L, -3 }, PlayerPrefsEx.GetLongArray("l"));
        Assert.Empty(PlayerPrefsEx.GetLongArray("missing"));
    }

    [Fact]
    public void StringArraysAndListsSplitOnTheirSeparatorAndMissingOnesAreNull()
    {
        // A comma inside an array item survives. A bar splits the item, as the "p|q" case shows,
        // while a list item keeps its bar, so lists and arrays split on different separators.
        PlayerPrefsEx.SetStringArray("a", new[] { "x", "y,z" });
        PlayerPrefsEx.SetStringList("s", new List<string> { "x", "y|z" });
        Assert.Equal(new[] { "x", "y,z" }, PlayerPrefsEx.GetStringArray("a"));
        Assert.Equal(new List<string> { "x", "y|z" }, PlayerPrefsEx.GetStringList("s"));
        PlayerPrefsEx.SetStringArray("a", new[] { "p|q" });
        Assert.Equal(new[] { "p", "q" }, PlayerPrefsEx.GetStringArray("a"));
        // Missing string arrays, lists and dictionaries read as null, whereas missing number
        // arrays read as empty.
        Assert.Null(PlayerPrefsEx.GetStringArray("missing"));
        Assert.Null(PlayerPrefsEx.GetStringList("missing"));
    }

    [Fact]
    public void DictionariesAreStoredWithALeadingBarAndAnEmptyOneIsSkipped()
    {
        PlayerPrefsEx.SetDictionary("d", new Dictionary<string, int> { { "a", 1 }, { "b", 2 } });
        // An empty dictionary is not written, so the two earlier entries stay.
        PlayerPrefsEx.SetDictionary("d", new Dictionary<string, int>());
        // Each entry is written as a bar followed by key:value, which is why the string starts
        // with a bar.
        Assert.Equal("|a:1|b:2", PlayerPrefs.GetString("d"));
        Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, PlayerPrefsEx.GetDictionary("d"));
        // With a duplicate key, the later entry wins: a is read as 5.
        PlayerPrefs.SetString("d", "|a:1|a:5");
        Assert.Equal(5, PlayerPrefsEx.GetDictionary("d")["a"]);
        Assert.Null(PlayerPrefsEx.GetDictionary("missing"));
    }
}
