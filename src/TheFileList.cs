/*
 * Plain data holders: file entries with name, crc and size, grouped in an array.
 */
using System;

public class UpdateFileInfo
{
	public string	name;
	public Int64	crc;
	public int		size;
}


public class ServerFileList
{
	public UpdateFileInfo[] filehash;
}
