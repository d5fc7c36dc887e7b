/*
 * Compares two files byte by byte at Start and logs every position where they differ. It also
 * copies the bytes of the first file into a file with the same name, resolved against the current
 * directory.
 */
using UnityEngine;
using System;
using System.IO;

public class ByteCompare : MonoBehaviour
{
    public string path1;
    public string path2;
    // Use this for initialization
    void Start()
    {

        BinaryReader origin = new BinaryReader(File.Open(path1, FileMode.Open));
        BinaryReader dest = new BinaryReader(File.Open(path2, FileMode.Open));


        if (!File.Exists(new FileInfo(path1).Name))
        {
            FileStream f = File.Create(new FileInfo(path1).Name);
            f.Close();
        }

        BinaryWriter w = new BinaryWriter(File.Open(new FileInfo(path1).Name, FileMode.Create));

        byte o = 0;
        byte d = 0;
        long count = 0;
        try {
            // The loop has no exit of its own. It ends when either reader reaches its end and
            // ReadByte throws, which the empty catch swallows, so count ends as the length of the
            // shorter file.
            while (true)
            {
                o= origin.ReadByte();
                d= dest.ReadByte();
                w.Write(o);
                if (o != d)
                {
                    Debug.Log("Error : " +o + " != "+ d);
                }
                count++;
            }
        }
        catch (Exception) {
        }
        Debug.Log("End ("+count+")");
        w.Close();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
