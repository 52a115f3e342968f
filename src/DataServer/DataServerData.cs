/*
 * Serializable records the data server exchanges about presentations, their owners and groups, and
 * files; PresentInfoWeb stores its date as a long and converts it when read.
 */
using System;
using System.Collections.Generic;

namespace DataServer
{
    [System.Serializable]
    public class UserInfo
    {
        public string Name;
        public string Foundation;
    }
    [System.Serializable]
    public class PresentInfoWeb
    {
        public int Id;
        public string Name = string.Empty;
        public string Properties = string.Empty;
        public int UserId;
        public long Date;
        /// <summary>
        /// Date is read as a UTC Windows file time in 100-nanosecond ticks; a negative value makes
        /// FromFileTimeUtc throw.
        /// </summary>
        public DateTime _date { get { return DateTime.FromFileTimeUtc(Date); } }
        public bool IsShared;
        public int Intro;
        public int Logo;
        public int Version;
        public int GroupPresentId;
        public List<int> SharedUsers;
        public UserInfo UserInfo;
    }

    [System.Serializable]
    public class GroupPresent
    {
        public int GroupPresentId;
        public string GroupName;
        public int UserId;
        public bool IsActive;
        public bool IsMainGroup;
        public DateTime Modified;
        /// <summary>
        /// Holds the modification time as a long alongside Modified; nothing here keeps the two in
        /// step.
        /// </summary>
        public long ModifiedLong;
    }

    [System.Serializable]
    public class WebFile
    {
        public int Id;
    }

    [System.Serializable]
    public class WebFileInfo
    {
        public int Id;
        public string Name;
        public FileFormat FileFormat;
    }
}
