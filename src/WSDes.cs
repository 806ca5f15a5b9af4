using UnityEngine;
using System;
using System.Text;
using System.Runtime.InteropServices;  

public class WSDes {
	
    private const int MAX_LEN = 2048;
#if UNITY_IPHONE && !UNITY_EDITOR
	[DllImport ("__Internal")]
	private static extern int MyADD(int x, int y);
	
	[DllImport ("__Internal")]
    private static extern int WISEncode(string strText, byte[] arrBuff,ref int nBuffSize);

    [DllImport ("__Internal")]
    private static extern int WISDecode(byte[] arrBuff, int nBuffSize,byte[] arrText, ref int nTextSize);
#else
    [DllImport("wisdes", EntryPoint = "MyADD")]
    private static extern int MyADD(int x, int y);
	
    [DllImport("wisdes", EntryPoint = "WISEncode")]
    private static extern int WISEncode(string strText, byte[] arrBuff, ref int nBuffSize);

    [DllImport("wisdes", EntryPoint = "WISDecode")]
    private static extern int WISDecode(byte[] arrBuff, int nBuffSize, byte[] arrText, ref int nTextSize);
#endif

    /// <summary>
    /// DES加密字符串 2012-5-9改到这里
    /// </summary>
    /// <param name="encryptString">待加密的字符串</param>
    /// <returns>加密成功返回加密后的字符串，失败返回null</returns>
    public static string EncryptDES(string encryptString)
    {
        if (string.IsNullOrEmpty(encryptString))
        {
            return null;
        }
        if (System.Text.Encoding.UTF8.GetBytes(encryptString).Length > MAX_LEN)
        {
            return null;
        }
        int nBuffSize = WSDes.MAX_LEN;
        byte[] arrBuff = new byte[nBuffSize];

        try
        {
            int nSuccess = WSDes.WISEncode(encryptString, arrBuff, ref nBuffSize);
           
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return null;
        }
        Debug.Log("jia mi ========");
        byte[] barrBuff = new byte[nBuffSize];

        Array.Copy(arrBuff, barrBuff, nBuffSize);

        return byteToHexStr(barrBuff);
    }
    /// <summary>
    /// DES解密字符串  2012-5-11改到这里
    /// </summary>
    /// <param name="decryptString">待解密的字符串</param>
    /// <returns>解密成功返回解密后的字符串，失败返回空</returns>
    public static string DecryptDES(string decryptString)
    {
        if (string.IsNullOrEmpty(decryptString))
        {
            return null;
        }

        byte[] arrBuff = strToToHexByte(decryptString);
           
        if (arrBuff.Length > MAX_LEN)
        {
            return null;
        }

        int nTextSize = WSDes.MAX_LEN;
        byte[] arrText = new byte[nTextSize];

        try
        {
            int nSuccess = WSDes.WISDecode(arrBuff, arrBuff.Length, arrText, ref nTextSize);
         
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return null;
        }

        byte[] barrText = new byte[nTextSize];
        Array.Copy(arrText, barrText, nTextSize);

        return System.Text.Encoding.UTF8.GetString(arrText, 0, nTextSize);

    }

    public static byte[] strToToHexByte(string hexString)
    {
        hexString = hexString.Replace(" ", "");
        if ((hexString.Length % 2) != 0)
            hexString += " ";
        byte[] returnBytes = new byte[hexString.Length / 2];
        for (int i = 0; i < returnBytes.Length; i++)
            returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
        return returnBytes;
    }

    public static string byteToHexStr(byte[] bytes)
    {
        string returnStr = "";
        if (bytes != null)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                returnStr += bytes[i].ToString("x2");
            }
        }
        return returnStr;
    }
}
