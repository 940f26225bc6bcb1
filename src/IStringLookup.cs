using System.Collections.Generic;

public interface IStringLookup
{
	//Cache into lookup
	void Cache(string str);

	//Add to bytes
	void AddBytes(List<byte> bytes, string rhs);

	//Count used whilst decoding or decrypting
	int ReadBytes(List<byte> bytes, int counter, ref string rhs);
}
