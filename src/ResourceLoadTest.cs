/*
 * Loads a bundle file from the project's data folder and treats each asset in it as an encrypted
 * TextAsset. Its bytes are decrypted using the asset's file name and loaded from memory as a
 * nested bundle, whose first asset is taken as an AnimationClip. Start sets four folder paths
 * first and then waits for the whole loading coroutine.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;


public class ResourceLoadTest : MonoBehaviour
{

	string resourcepath;
	string anis_byteOutputPath;
	string encryptedPath;
	string outputPackPath;

	// Use this for initialization
	IEnumerator Start()
	{
		resourcepath = Application.dataPath + "/Script/drariza_code/testclip/";
		anis_byteOutputPath = Application.dataPath + "/Script/drariza_code/testBytes/";
		encryptedPath = Application.dataPath + "/Script/drariza_code/testEncryp/";
		outputPackPath = Application.dataPath + "/Script/drariza_code/TestBundle/";

		yield return StartCoroutine(AssetBundletestLoad());

		yield return null;
	}

	IEnumerator AssetBundletestLoad()
	{
		string path = "file:///" + Application.dataPath + "/Script/drariza_code/BOMB.unity3d";
		using (WWW www = WWW.LoadFromCacheOrDownload(path, 0))
		{
			yield return www;
			string[] assetNames = www.assetBundle.GetAllAssetNames();
			foreach (string s in assetNames)
			{
				TextAsset txt = www.assetBundle.LoadAsset(s) as TextAsset;
				byte[] encryptedData = txt.bytes;
				// The asset's name without extension is the key that sets how the bytes are
				// unscrambled.
				byte[] decryptedData = DecryptMethod(encryptedData, Path.GetFileNameWithoutExtension(s));
				AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
				while(!acr.isDone)
				{
					yield return acr;
				}

				assetNames = acr.assetBundle.GetAllAssetNames();
				AnimationClip clip = acr.assetBundle.LoadAsset(assetNames[0]) as AnimationClip;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Drops a 2-byte-per-name-character header and undoes a split. The first oneSect output bytes
	/// come from the tail of the input, and the rest come from just after the header. Names shorter
	/// than two characters make the divisor zero and throw.
	/// </summary>
	byte[] DecryptMethod(byte[] encryptedData, string fileName)
	{

		string myString = fileName;
		int myStrLen = myString.Length;
		int save = myStrLen * 2;

		int encLength = encryptedData.Length;
		int orgLength = encLength - save;
		byte[] output = new byte[orgLength];

		int tenth = orgLength / 10;
		// Example: a four-character name and 108 input bytes give save 8, orgLength 100, tenth 10
		// and oneSect 10/2*9=45. halfLast is then 63, so output[0..44]=input[63..107] and
		// output[45..99]=input[8..62].
		int oneSect = tenth / (myStrLen / 2) * (myStrLen * 2 + 1);

		int last = orgLength - 1;
		int halfLast = last - oneSect + 1 + save;
		int a = 0; // front copy count
		int b = 0; // back copy count

		for (int i = 0; i < orgLength; i++)
		{
			if (i < oneSect)
			{
				output[i] = encryptedData[i + halfLast];
				b++;
			}
			else
			{
				output[i] = encryptedData[i - oneSect + save];
				a++;
			}
		}

		return output;
	}


}
