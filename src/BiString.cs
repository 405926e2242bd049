/*
 * Static helpers that split slash-separated paths and convert vectors and quaternions to and from
 * comma-separated text. Others strip a string down to a number or join strings with a separator.
 */
using UnityEngine;

public class BiString
{
   
    #region static Method
    /// <summary>
    /// Keeps everything up to and including the last slash: "ui/icon/a.png" gives "ui/icon/", and a
    /// name with no slash gives an empty string.
    /// </summary>
    static public string ParsingPath(string fullname)
    {
        string[] strLayer = fullname.Split('/');

        string str = string.Empty;
        for (int i = 0; i < strLayer.Length - 1; ++i)
        {
           str += strLayer[i] + '/';
        }

        return str;
    }

    static public string ParsingFileName(string fullname, bool isExtension)
    {
        string[] strLayer = fullname.Split('/');

        if(isExtension)
        {       
            return strLayer[strLayer.Length - 1];
        }
        else
        {
            // Keeps only the text before the first dot, so "a.tar.gz" gives "a".
            string[] exLayer = strLayer[strLayer.Length - 1].Split('.');
            return exLayer[0];
        }
    }

    static public Vector3 ParsingVector3(string str)
    {
        string[] strLayer = str.Split(',');

        // A part count other than three yields Vector3.zero instead of throwing, but a part that
        // is not a number still makes float.Parse throw.
        if(strLayer.Length != 3)
        {
            return Vector3.zero;
        }

        return new Vector3(float.Parse(strLayer[0]), float.Parse(strLayer[1]), float.Parse(strLayer[2]));
    }

    static public Quaternion ParsingQuaternion(string str)
    {
        string[] strLayer = str.Split(',');

        if (strLayer.Length != 4)
        {
            return Quaternion.identity;
        }

        return new Quaternion(float.Parse(strLayer[0]), float.Parse(strLayer[1]), float.Parse(strLayer[2]), float.Parse(strLayer[3]));
    }

    static public string Vector3ToString(Vector3 val)
    {
        return string.Format("{0},{1},{2}",val.x,val.y,val.z);
    }

    static public string QuaternionToString(Quaternion val)
    {
        return string.Format("{0},{1},{2},{3}", val.x, val.y, val.z,val.w);
    }
	
	/// <summary>
	/// Keeps digits and dots and skips any dot before the first kept character: "$.1,234.50" gives
	/// "1234.50".
	/// </summary>
	static public string StringToCurrency(string currency) 
	{
		char[] filters = { '1','2','3','4','5','6','7','8','9','0','.' }; 
		
		string result = string.Empty;
		
		for (int i = 0; i < currency.Length; ++i) 
		{
			if (filters.Contain(currency[i])) 
			{
				if (result.Length == 0 && currency[i] == '.')
				{
					continue;
				}
				
				result += currency[i];	
			}
		}
		
		
		return result;
	}

    /// <summary>
    /// Puts guard only between items: {"a","b","c"} with "|" gives "a|b|c", and an empty array
    /// gives an empty string.
    /// </summary>
    static public string BindString(string[] str, string guard)
    {
        string result = string.Empty;
        for (int i = 0; i < str.Length; ++i )
        {
            if (i != str.Length - 1)
            {
                result += str[i] + guard;
            }
            else
            {
                result += str[i];
            }
        }

        return result;
    }
    #endregion

}
