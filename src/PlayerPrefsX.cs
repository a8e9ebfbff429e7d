/*
 * Saves vectors and arrays of bools, ints, floats and strings in PlayerPrefs by joining the
 * elements into one string per key, then splits that string to read them back. Numbers and bools
 * are joined with '|'. Strings use a separator the caller picks, or '\n' by default. A Vector3 is
 * stored as a three-element float array. Setters return false on empty input or when
 * PlayerPrefs.SetString throws. Getters return an empty array for a missing key, and the overloads
 * that take a default return an array of defaultSize filled with it instead.
 */
using UnityEngine;
using System;
using System.Text;

public static class PlayerPrefsX
{
    public static bool SetVector3(string key, Vector3 vector)
    {
        return SetFloatArray(key,
            new float[]{vector.x, vector.y, vector.z});
    }

    public static Vector3 GetVector3(string key)
    {
        var floatArray = GetFloatArray(key);

        // A missing key gives an empty array and falls to zero here, as does any stored array
        // shorter than three. Extra elements past the third are ignored.
        if(floatArray.Length < 3)
            return Vector3.zero;

        return new Vector3(floatArray[0],
                           floatArray[1],
                           floatArray[2]);
    }

    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        // An empty array writes nothing, so any value already stored under the key is left as it
        // was.
        if(boolArray.Length == 0)
            return false;

        var stringBuilder = new StringBuilder();

        // Every element but the last is followed by '|' and the last is appended bare, so {true,
        // false} is stored as "True|False".
        for(int i=0; i<boolArray.Length-1; i++)        
            stringBuilder.Append(boolArray[i]).Append("|");
        
        stringBuilder.Append(boolArray[boolArray.Length-1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch(Exception)
        {
            return false;
        }

        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        if(PlayerPrefs.HasKey(key))
        {
            var stringArray = PlayerPrefs.GetString(key).Split('|');

            var boolArray = new bool[stringArray.Length];

            for(int i = 0; i < stringArray.Length; ++i)
                boolArray[i] = Convert.ToBoolean(stringArray[i]);

            return boolArray;
        }

        return new bool[]{};
    }

    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        // The stored array is returned whatever its length. defaultSize is used only when the key
        // is absent.
        if(PlayerPrefs.HasKey(key))        
             return GetBoolArray(key);
        

        var boolArray = new bool[defaultSize];

        for(int i = 0; i < defaultSize; ++i)
            boolArray[i] = defaultValue;

        return boolArray;
    }

    public static bool SetIntArray(string key, params int[] intArray)
    {
        if(intArray.Length == 0)
            return false;

        var stringBuilder = new StringBuilder();

        for(int i=0; i<intArray.Length-1; i++)        
            stringBuilder.Append(intArray[i]).Append("|");
        
        stringBuilder.Append(intArray[intArray.Length-1]);
        
        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch(Exception)
        {
            return false;
        }
        
        return true;
    }

    public static int[] GetIntArray(string key)
    {
        if(PlayerPrefs.HasKey(key))
        {
            var stringArray = PlayerPrefs.GetString(key).Split('|');
            
            var intArray = new int[stringArray.Length];
            
            for(int i = 0; i < stringArray.Length; ++i)
                intArray[i] = Convert.ToInt32(stringArray[i]);
            
            return intArray;
        }
        
        return new int[]{};
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if(PlayerPrefs.HasKey(key))        
            return GetIntArray(key);
        
        
        var intArray = new int[defaultSize];
        
        for(int i = 0; i < defaultSize; ++i)
            intArray[i] = defaultValue;
        
        return intArray;
    }

    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if(floatArray.Length == 0)
            return false;

        var stringBuilder = new StringBuilder();
        
        for(int i=0; i<floatArray.Length-1; i++)        
            stringBuilder.Append(floatArray[i]).Append("|");
        
        stringBuilder.Append(floatArray[floatArray.Length-1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch(Exception)
        {
            return false;
        }
        
        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        if(PlayerPrefs.HasKey(key))
        {
            var stringArray = PlayerPrefs.GetString(key).Split('|');
            
            var floatArray = new float[stringArray.Length];
            
            // Each piece is parsed back with Convert.ToSingle, the reverse of the StringBuilder
            // formatting used when storing.
            for(int i = 0; i < stringArray.Length; ++i)
                floatArray[i] = Convert.ToSingle(stringArray[i]);
            
            return floatArray;
        }
        
        return new float[]{};
    }
    
    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if(PlayerPrefs.HasKey(key))        
            return GetFloatArray(key);
        
        
        var floatArray = new float[defaultSize];
        
        for(int i = 0; i < defaultSize; ++i)
            floatArray[i] = defaultValue;
        
        return floatArray;
    }
    
    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if(stringArray.Length == 0)
            return false;

        try
        {
            // string.Join places the separator only between elements. An element that contains the
            // separator therefore reads back as extra elements: {"a|b", "c"} joined with '|' comes
            // back as three.
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch(Exception)
        {
            return false;
        }

        return true;
    }

    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // The '\n' used here must match the one GetStringArray(key) splits on, or the array will
        // not round-trip.
        if(!SetStringArray(key, '\n', stringArray))
            return false;

        return true;
    }

    public static string[] GetStringArray(string key, char separator)
    {
        if(PlayerPrefs.HasKey(key))        
            return PlayerPrefs.GetString(key).Split(separator);
        
        return new string[]{};
    }

    public static string[] GetStringArray(string key)
    {
        if(PlayerPrefs.HasKey(key))        
            return PlayerPrefs.GetString(key).Split('\n');
        
        return new string[]{};
    }

    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if(PlayerPrefs.HasKey(key))        
             return PlayerPrefs.GetString(key).Split(separator);
        

        var stringArray = new string[defaultSize];

        for(int i = 0; i < defaultSize; ++i)
            stringArray[i] = defaultValue;

        return stringArray;
    }
    
    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        // Uses the '\n' default, so it pairs with the two-argument SetStringArray.
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }
}
