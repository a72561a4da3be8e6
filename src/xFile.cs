/*
 * Static helpers for text, byte and BinaryFormatter files, with Local variants that prefix the
 * app's persistent data path. Every writer first runs CheckDir to create the parent folder. It
 * then resets an existing file's attributes to Normal so that a read-only flag does not block the
 * write. ReadBigFile is the one instance method and splits a byte range into UTF-8 lines.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Collections.Generic;

public class xFile
{
	public const string TAB_STRING = "\t";

	// 로컬 path
	public static string LOCAL_PATH_ = Application.persistentDataPath + "/";
	public static string LOCAL_PATH  = Application.persistentDataPath;
	
	// 어플리케이션 경로 
	public static string ASSET_PATH_ = Application.dataPath + "/";
	public static string ASSET_PATH  = Application.dataPath;

	public xFile()
	{
	}
	
	///////////////////////////////////////////////////////////////
	// 일반 텍스트 파일 파일 읽기
	///////////////////////////////////////////////////////////////
    public List<string> ReadBigFile(string fileName, int BufferSize, long readStartPosition = 0, long readEndPosition = -1)
    {
        // Reads from readStartPosition up to readEndPosition in BufferSize chunks, where a
        // negative end means file length, and splits on the newline byte. This byte-level split
        // works because 0x0A never occurs inside a multibyte UTF-8 sequence, and any carriage
        // return stays in the line.
        List<string> lines = new List<string>();
        using (System.IO.FileStream fs = System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
        {
            if (readStartPosition < 0)
                readStartPosition = 0;
            if (readEndPosition < 0)
                readEndPosition = fs.Length;
                                                     
            byte[] buffer = new byte[BufferSize];
            List<byte> lineBuffer = new List<byte>();
            long currentPosition = readStartPosition;
            while (currentPosition < readEndPosition)
            {
                fs.Position = currentPosition;
                int byteSize = (int)Math.Min(BufferSize, readEndPosition - currentPosition);
                int read = fs.Read(buffer, 0, byteSize);
                currentPosition += read;
                for (int i = 0; i < read; ++i)
                {
                    byte b = buffer[i];
                    if (b == '\n')
                    {
                        string line = Encoding.UTF8.GetString(lineBuffer.ToArray());
                        lines.Add(line);
                        lineBuffer.Clear();
                    }
                    else
                    {
                        lineBuffer.Add(b);
                    }
                }
            }
            // Bytes after the last newline are kept only when the read reached end of file: for
            // "ab\ncd" with end -1 the result is "ab", "cd", but with end 4 the trailing "c" is
            // dropped.
            if (currentPosition >= fs.Length && lineBuffer.Count > 0)
                lines.Add(Encoding.UTF8.GetString(lineBuffer.ToArray()));
        }
        return lines;
    }
    ///////////////////////////////////////////////////////////////
	// TXT 파일 로컬 추가
	///////////////////////////////////////////////////////////////
	public static void AppendLocal(string filename, string data)
	{
		Append(LOCAL_PATH_ + filename, data);
	}
	public static void Append(string filepath, string data)
	{
		CheckDir(filepath);
		
        if (File.Exists(filepath)) File.SetAttributes(filepath, FileAttributes.Normal);
		// Opened in append mode, so existing text is kept and the file is created if absent.
		StreamWriter wr = new StreamWriter(filepath, true, Encoding.UTF8);
		wr.Write(data);
		wr.Close();
	}
	
	///////////////////////////////////////////////////////////////
	// TXT 파일 읽기/쓰기
	///////////////////////////////////////////////////////////////
	public static string ReadLocal(string filename)
	{
		return Read(LOCAL_PATH_ + filename);
	}
	public static string Read(string path)
	{
        return File.ReadAllText(path);
	}
	public static void WriteLocal(string filename, string data, bool bUTF8 = false)
	{
		Write(LOCAL_PATH_ + filename, data, bUTF8);
	}
	public static void Write(string filepath, string _data, bool bUTF8 = false)
	{
		CheckDir(filepath);

		if (File.Exists(filepath)) File.SetAttributes(filepath, FileAttributes.Normal);

		// With bUTF8 the text gets a UTF-8 byte order mark; the default overload writes UTF-8
		// without one.
		if(bUTF8) File.WriteAllText(filepath, _data, Encoding.UTF8);
        else	  File.WriteAllText(filepath, _data);
	}

    ///////////////////////////////////////////////////////////////
    // BYTE 파일 읽기/쓰기
    ///////////////////////////////////////////////////////////////
    public static byte[] ReadBytesLocal(string filepath)
    {
        return ReadBytes(LOCAL_PATH_ + filepath);
    }
    public static byte[] ReadBytes(string filepath)
    {
        return File.ReadAllBytes(filepath);
    }
    public static void WriteBytesLocal(string filepath, byte[] _data)
    {
        WriteBytes(LOCAL_PATH_ + filepath, _data);
    }
    public static void WriteBytes(string filepath, byte[] _data)
    {
        CheckDir(filepath);

        if (File.Exists(filepath)) File.SetAttributes(filepath, FileAttributes.Normal);
        File.WriteAllBytes(filepath, _data);
    }

	///////////////////////////////////////////////////////////////
	// 바이너리 파일 읽기/쓰기
	///////////////////////////////////////////////////////////////
	public static object ReadBinaryLocal(string filename)
	{
		return ReadBinary(LOCAL_PATH_ + filename);
	}
	public static object ReadBinary(string filepath)
	{
		// Deserialize returns the stored object graph as object; it must be cast to the type that
		// WriteBinary stored.
		BinaryFormatter bf = new BinaryFormatter();
		using FileStream newFile = new FileStream(filepath, FileMode.Open);
		object obj = bf.Deserialize(newFile);
		newFile.Close();
		return obj;
	}
	public static void WriteBinaryLocal(string filename, object _obj)
	{
		WriteBinary(LOCAL_PATH_ + filename, _obj);
	}
	public static void WriteBinary(string filepath, object _obj)
	{
		CheckDir(filepath);

		if (File.Exists(filepath)) File.SetAttributes(filepath, FileAttributes.Normal);
		
		using FileStream newFile = new FileStream(filepath, FileMode.Create);
		BinaryFormatter bf = new BinaryFormatter();
		// The stream was opened with FileMode.Create, so an existing file is truncated before the
		// object graph is written.
		bf.Serialize(newFile, _obj);
		newFile.Close();
	}
	
	///////////////////////////////////////////////////////////////
	// 파일 확인 함수
	///////////////////////////////////////////////////////////////
	public static bool IsExistFileLocal(string fpath)
	{
        // A leading slash is joined to the path that has no trailing slash, so the result has no
        // double slash.
        if (fpath.StartsWith("/"))
            return File.Exists(LOCAL_PATH + fpath); 
		return File.Exists(LOCAL_PATH_ + fpath);
	}
	public static bool IsExistFile(string fpath)
	{
		return File.Exists(fpath); 
	}
	public static bool IsExistFolder(string fpath)
	{
		return Directory.Exists(fpath);
	}
	public static long GetFileSize(string fpath)
	{
		// A missing file reports size 0, the same as an empty file.
		if (IsExistFile(fpath) == false)
		{
			return 0;
		}

		FileInfo fi = new FileInfo(fpath);
		return fi.Length;
	}

	///////////////////////////////////////////////////////////////
	// 삭제 함수
	///////////////////////////////////////////////////////////////
	public static void DeleteFile(string fpath)
	{
		if (IsExistFile(fpath))
		{
			FileInfo fi = new FileInfo(fpath);
            // Attributes are reset first so that a read-only flag does not block the delete.
            fi.Attributes = FileAttributes.Normal;
			fi.Delete();
			fi = null;
		}
	}
	
	///////////////////////////////////////////////////////////////
	// 디렉토리 체크
	///////////////////////////////////////////////////////////////
	public static void CheckDirLocal(string fpath)
	{
		CheckDir(LOCAL_PATH_ + fpath);
	}
	public static void CheckDir(string fpath)
	{
		// Only '/' counts as a separator: "a/b/c.txt" creates "a/b", while a path with no slash,
		// or whose only slash is its first character, creates nothing.
		int idx = fpath.LastIndexOf('/');
		if(idx > 0) MakeDir(fpath.Substring(0, idx));
	}
	private static void MakeDir(string dpath)
	{
		DirectoryInfo di = new DirectoryInfo(dpath);
		if(!di.Exists)
		{
			// DirectoryInfo.Create also builds any missing parent folders.
			di.Create();
		}		
		di = null;
	}
	
	///////////////////////////////////////////////////////////////
	// 디렉토리 삭제
	///////////////////////////////////////////////////////////////
	public static void DeleteDir(string dpath)
	{
		DirectoryInfo di = new DirectoryInfo(dpath);
		if (di.Exists)
		{
			// Every file in the tree loses its read-only flag before the recursive delete.
			FileInfo[] files = di.GetFiles("*.*", SearchOption.AllDirectories);
			foreach (FileInfo file in files)
			{
				file.Attributes = FileAttributes.Normal;
			}
			Directory.Delete(dpath, true);
		}
		di = null;
	}

	///////////////////////////////////////////////////////////////
	// 디렉토리에 있는 모든 파일 삭제
	///////////////////////////////////////////////////////////////	
	public static void DeleteAllFileInDir(string dpath)
	{
		DirectoryInfo di = new DirectoryInfo(dpath);
		if (di.Exists)
		{
			// Removes files at every depth but leaves the folders themselves in place.
			FileInfo[] files = di.GetFiles("*.*", SearchOption.AllDirectories);
			foreach (FileInfo file in files)
			{
                file.Attributes = FileAttributes.Normal;
                file.Delete();
			}
		}
		di = null;
	}
}
