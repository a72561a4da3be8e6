/*
 * Builds a download list text file for a folder tree and registers it in _TREE_LIST.txt. make
 * writes the URL root as the first line and, through findFiles, adds one line per file with the
 * sub path plus the file's path relative to from_root. It then updates the tree list's count and
 * entries. The static fields carry state from make to findFiles, so make must set them first.
 */
using UnityEngine;
using System.IO;
using System;

public class MakeDownloadList : MonoBehaviour
{
    static public string str_list   = string.Empty;
    static public string str_root   = string.Empty;
    static public string str_sub_path = string.Empty;

    static public void make()
    {
        make(true, "D:/Server/APM_Setup/htdocs/anio_res/title", Application.dataPath + "/AllScene/_p03 BaseAPK/Resources/RTREE/", "download_title", "downloads.example/anio_res", "title");
    }

    static public void make(bool bTitle, string from_root, string to_path, string name, string download_url_root, string download_url_sub_path="")
    {
        str_list   = download_url_root;
        str_root   = from_root + (from_root.EndsWith("/") ? string.Empty : "/");
        // Adds a slash only to a non-empty sub path that lacks one: "title" becomes "title/", and
        // "" stays empty.
        str_sub_path = download_url_sub_path + (download_url_sub_path.Length == 0 ? string.Empty : download_url_sub_path.EndsWith("/") ? string.Empty : "/");

        findFiles(from_root);

        to_path += to_path.EndsWith("/") ? string.Empty : "/";

        xFile.Write(to_path + name + (name.EndsWith(".txt") ? string.Empty : ".txt"), str_list, false);

        string readall = xFile.Read(to_path + "_TREE_LIST.txt");

        if (readall.Length > 0)
        {
            string[] readtxt = readall.Split('\n');
            int      cnt     = -1;

            // The first line is a count; the other lines are "1,<name>" for title lists or
            // "3,<name>" for the rest.
            if (int.TryParse(readtxt[0].Trim(), out cnt) && cnt > -1)
            {
                int index = -1;
                for (int i = 1; i < readtxt.Length; ++i)
                {
                    if (readtxt[i].Trim() == (bTitle ? "1" : "3") + "," + name)
                    {
                        index = i;
                        break;
                    }
                }

                // The count goes up by one on every run that reaches here, whether or not the
                // entry was found.
                string tree_list = (++cnt).ToString();
                if (index == -1)
                {
                    bool inserted = false;
                    if (bTitle) tree_list += "\r\n1," + name;

                    for (int i = 1; i < readtxt.Length; ++i)
                    {
                        if (!bTitle && !inserted && readtxt[i].StartsWith("4")) // title_fontmap.dat 이 담긴 download3 폴더 위로 추가해주어야 한다.
                        {
                            tree_list += "\r\n3," + name;

                            inserted = true;
                        }
                        tree_list += "\r\n" + readtxt[i].Trim();
                    }
                    if(!bTitle && !inserted) tree_list += "\r\n3," + name;

                    xFile.Write(to_path + name + (name.EndsWith(".txt") ? string.Empty : ".txt"), str_list, false);
                }
                else
                {
                    for (int i = 1; i < readtxt.Length; ++i)
                        tree_list += "\r\n" + readtxt[i].Trim();
                }
                    
                xFile.Write(to_path + "_TREE_LIST.txt", tree_list, false);
            }
        }
    }

    static public void findFiles(string from)
    {
        string[] arr_file = Directory.GetFiles(from, "*.*", SearchOption.AllDirectories);
        if (arr_file != null && arr_file.Length > 0)
        {
            foreach (string str_path in arr_file)
            {
                // Strips the root prefix and normalizes separators: with sub path "title/", a file
                // at sub\f.png under the root is listed as title/sub/f.png.
                string rel_path = str_path.Substring(str_root.Length).Replace('\\', '/');

                str_list += "\r\n" + (str_sub_path + rel_path);
            }
        }
    }
}
