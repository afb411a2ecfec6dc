/*
 * Keeps settings in one JSON object held in memory and stored under Application.persistentDataPath
 * at the path given to the constructor. Subclasses write and read entries through the protected
 * typed SetValue and Get methods. Load replaces the in-memory object from the file and Save
 * overwrites the file with it, so values set before Load are lost and nothing persists until Save.
 */
using UnityEngine;
using System;
using System.IO;
using Boomlagoon.JSON;

/// <summary>
/// With the Configuration class, read/write to a JSON object that is serialized to a file
/// in the persistent data path. Call Save to write the values to disk and Load to read them back.
/// </summary>
public class Configuration
{
    protected JSONObject      mObject = new JSONObject();
	private string 			  mPath = string.Empty;
	
	public Configuration (string path)
	{
		mPath = path;
	}
	
	/// <summary>
	/// Called by Read when the file is absent; the base version resets to an empty object, and an
	/// override can fill in defaults instead.
	/// </summary>
	protected virtual void OnFileDoesNotExist()
	{
        mObject = new JSONObject();
    }

    private void Write()
    {
        if (string.IsNullOrEmpty (mPath))
        {
            throw new Exception ("Path is empty");
        }

        StreamWriter streamWriter = new StreamWriter (Application.persistentDataPath + "/" + mPath);
        streamWriter.Write (mObject.ToString());
        streamWriter.Close();
    }

    private void Read()
    {
        if (string.IsNullOrEmpty (mPath))
        {
            throw new Exception ("Path is empty");
        }

        string filePath = Application.persistentDataPath + "/" + mPath;

        if (!File.Exists (filePath))
        {
            OnFileDoesNotExist();
            return;
        }

        StreamReader streamReader = new StreamReader (filePath);
        // The single Read call takes at most 4096 * 1024 = 4,194,304 characters, and the string is
        // built from only the count actually read.
        int maxChars = 4096 * 1024;
        char [] buff = new char [maxChars];
        int numCharsRead = streamReader.Read (buff, 0, maxChars);
        streamReader.Close();

        string readString = new string (buff, 0, numCharsRead);
        Dbg.Log ("Read ret: size: " + numCharsRead + "\"" + readString + "\"");

        mObject = JSONObject.Parse (readString);
	}
	
    // Bool
    protected void SetValue (string key, bool value)
    {
        mObject [key] = value;
    }

    protected bool GetValue (string key)
    {
        JSONValue val = mObject [key];
        if (val != null)
        {
            return val.Boolean;
        }

        return false;
    }
	
    // Int
	protected void SetValue (string key, int value)
    {
        // JSON numbers are doubles, so ints are stored widened and GetValueInt casts them back,
        // dropping any fraction.
        mObject [key] = (double)value;
    }

    protected int GetValueInt (string key)
    {
        JSONValue val = mObject [key];
        if (val != null)
        {
            return (int)val.Number;
        }
        
        // A missing key gives -1 here, as GetValue gives false and GetValueString an empty string.
        return -1;
    }

    // String
    protected void SetValue (string key, string value)
    {
        mObject [key] = value;
    }

    protected string GetValueString (string key)
    {
        JSONValue val = mObject [key];
        if (val != null)
        {
            return val.Str;
        }
        
        return string.Empty;
    }

    // Nested Object
    protected void SetValue (string key, JSONObject obj)
    {
        mObject [key] = obj;
    }

    protected JSONObject GetValueNested (string key)
    {
        return mObject.GetObject (key);
    }
    
    public void Save()
    {
        Write();
	}
	
	public void Load()
	{
        Read();
	}

    public JSONObject GetObject()
    {
        return mObject;
    }
}
