/*
 * Plain field holders for update state: versions, completion flags and password strings, with one
 * class adding a table ID, name and save path.
 */
using UnityEngine;
using System;

public class UpdateDate
{
    public bool IsUpdateComplete = false;
    public int CurrentVersion = 0;
    public int UpdateVersion = 0;
    public string EncryptPassword = string.Empty;
}

public class RareAnimationTable
{
    public bool IsUpdateComplete = false;
    public int ID = 0;
    public string TableName;
    public string SavePath;
    public int Version = 0;
    public string EncryptPassword = string.Empty; 
}
