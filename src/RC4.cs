/*
 * RC4-style stream cipher in two forms. The instance EnCode and DeCode work in place on a byte
 * array with a signed-byte key, using the caBox and caKey fields as scratch state. The static
 * Encrypt returns a new array from a byte key. The keystream depends only on the key, so running
 * the same method twice with the same key restores the data. EnCode(byte[]) builds a frame of a
 * 4-byte length, the 4-byte swapped key, then the ciphertext.
 */
using UnityEngine;

public class RC4 {
	
	/// <summary>
	/// Instance methods share these tables, so one RC4 object must not be used by two threads at
	/// once. Entries above 127 are stored as negative sbytes, which is why index sums are masked
	/// with &amp; 255.
	/// </summary>
	sbyte[] caBox = new sbyte[256];
	sbyte[] caKey = new sbyte[256];
	

	void Clear()
	{
		for(int ii=int.Parse("0"); ii<int.Parse("256"); ii++)
		{			
			caBox[ii] = 0;	
			caKey[ii] = 0;	
		}
	}

	// swap a and b
	void SWAP(ref sbyte a, ref sbyte b)
	{		
		a = (sbyte)(a ^ b);
		b = (sbyte)(b ^ a);
		a = (sbyte)(a ^ b);
	}
	
	// cpSrc: source, output : encryptedor decrypted	
	// iLen : source size
	// cpKey : source key
	public void EnCode(ref byte[] cpSrc, int iLen, sbyte[] cpKey)
	{
		// clear
		Clear();
		int _imx,ii,jj = ii = jj = _imx = int.Parse("0");
		int iKeyLen = 0;
		
		// key length
		iKeyLen = cpKey.Length; 
		
		// initialize
		for(ii=int.Parse("0"); ii<int.Parse("256"); ii++)
		{
			// The key repeats to fill 256 entries, so an empty key makes ii % iKeyLen divide by
			// zero.
			caKey[ii] = (sbyte)cpKey[ii % iKeyLen];
			caBox[ii] = (sbyte)ii;			
		}
		
		// disorderly permutation
		for(ii=int.Parse("0"); ii<int.Parse("256"); ii++)
		{
			// Masking with & 255 turns sums of negative sbytes back into indexes 0..255.
			jj = (jj + caBox[ii] + caKey[ii]) & 255;
			SWAP(ref caBox[ii], ref caBox[jj]);
		}
				
		// generate the sequence of kk	
		for(ii=int.Parse("0"); ii<iLen; ii++)
		{
			// One keystream byte is produced per data byte. Only the first iLen bytes change, and
			// an iLen beyond cpSrc.Length throws.
			_imx = (_imx+1) & 255;
			jj = (jj+caBox[_imx]) & 255;
			SWAP(ref caBox[_imx], ref caBox[jj]);
			sbyte kk = caBox[(caBox[_imx]+caBox[jj]) & 0xFF];	
			sbyte val = (sbyte)cpSrc[ii];
			val = (sbyte)(val ^ kk);
			cpSrc[ii] = (byte)val;
		}
	}

	/// <summary>
	/// 패킷 디코딩
	/// </summary>
	// cpSrc: source, output : encryptedor decrypted	
	// iLen : source size
	// cpKey : source key
	public void DeCode(ref byte[] cpSrc, int iLen, sbyte[] cpKey)
	{		
		// decrypt using EnCode
		EnCode(ref cpSrc, iLen, cpKey);
	}

	/// <summary>
	/// Static GetKey.
	/// </summary>
	public static sbyte[] GetKey()
	{
		int m = System.Environment.TickCount;
		sbyte[] key = new sbyte[4];
		
		// The returned key is always these four fixed bytes. The loop below replaces any zero byte
		// with 1.
		key[0] = 49; key[1] = 50; key[2] = 51; key[3] = 52; // use always default key
		
		for(int i = 0, length = 4; i < length; ++i)
		{
			if(key[i] == 0)
			{
				key[i] = 1;
			}
		}
		return key;
	}
	
	/// <summary>
	/// Swaps the key.
	/// </summary>
	/// <returns>
	/// The key.
	/// </returns>
	/// <param name='key'>
	/// Key.
	/// </param>
	public static sbyte[] SwapKey(sbyte[] key)
	{
		sbyte[] swapKey = new sbyte[4];
		swapKey[0] = key[0];
		swapKey[1] = key[1];
		swapKey[2] = key[2];
		swapKey[3] = key[3];		
		// xor
		sbyte xorkey = swapKey[3];
		// The last byte is kept and XORed into the first three, giving [a^d, b^d, c^d, d].
		// Applying SwapKey again restores [a, b, c, d] whenever d is non-zero.
		if(xorkey == 0) xorkey = (sbyte)26;
		swapKey[0] = (sbyte)(swapKey[0]^xorkey);
		swapKey[1] = (sbyte)(swapKey[1]^xorkey);
		swapKey[2] = (sbyte)(swapKey[2]^xorkey);
		return swapKey;
	}	

	public static byte[] Encrypt( byte[] pwd, byte[] data) {
		int a, i, j, k, t;
		
		int[] box = new int[256];
		int[] key = new int[256];
		byte[] cipher = new byte[data.Length];
		
		for (i = 0; i < 256; i++) {
			// pwd must not be empty, or the modulo divides by zero. Values stay in 0..255 as ints,
			// so plain % 256 is enough.
			key[i] = pwd[i % pwd.Length];
			box[i] = i;
		}
		for (j = i = 0; i < 256; i++) {
			j = (j + box[i] + key[i]) % 256;
			
			// swap!
			t = box[i];
			box[i] = box[j];
			box[j] = t;
		}
		// a, j and i all start at 0. The input array is left untouched, and each output byte is
		// the input byte XORed with one keystream byte.
		for (a = j = i = 0; i < data.Length; i++) {
			int cTmp;
			a++;
			a %= 256;
			j += box[a];
			j %= 256;
			
			// swap!
			t = box[a];
			box[a] = box[j];
			box[j] = t;
			
			k = box[((box[a] + box[j]) % 256)];
			cTmp = data[i] ^ k;
			cipher[i] = (byte) cTmp;
		}
		return cipher;
	}
	
	public byte[] DeCode(byte[] data, sbyte[] key)
	{
		// A swapped key read from a frame passes through SwapKey back to the original key, which
		// matches the key EnCode(byte[]) encrypted with.
		sbyte[] keyswap = SwapKey(key);
		byte[] temp = new byte[data.Length];
		// Works on a copy so the caller's array stays unchanged.
		System.Buffer.BlockCopy(data, 0, temp, 0, data.Length);
		EnCode(ref temp, temp.Length, keyswap);

		return temp;
	}
		
	public byte[] EnCode(byte[] data)
	{
		sbyte[] key = GetKey();
		sbyte[] keyswap = SwapKey(key);
		byte[] temp = new byte[data.Length];
		System.Buffer.BlockCopy(data, 0, temp, 0, data.Length);
		EnCode(ref temp, temp.Length, key);
		
		// The length field counts the key plus the data, written in the platform's byte order by
		// BitConverter. For example, 10 data bytes give an 18-byte frame whose length field is 14.
		byte[] all = new byte[4+keyswap.Length+temp.Length];
		byte[] length =  new byte[4];
		int len = data.Length + keyswap.Length;
		System.BitConverter.GetBytes(len).CopyTo(length,0);
		System.Buffer.BlockCopy(length, 0, all, 0, 4);
		System.Buffer.BlockCopy(keyswap, 0, all, 4, keyswap.Length);
		System.Buffer.BlockCopy(temp, 0, all, 4+keyswap.Length, temp.Length);
		return all;
	}
}
