/*
 * Holds fixed version and build constants and derives numbered parts of the dotted version string.
 */
using System;
using UnityEngine;

public class AppConfig
{
    public static readonly String version = "2.0.7.6";
    public static readonly uint buildNumber = 429;
    public static readonly uint dataFileBuildTime = 1417610309;
    public static readonly uint stringsFileBuildTime = 1465920637;

    public static int subversion1 { get {
            String[] versionBits = version.Split('.');
            return int.Parse(versionBits[1]);
        }
    }

    public static int subversion2 { get {
            // Index 2 of the same split parses to 7.
            String[] versionBits = version.Split('.');
            return int.Parse(versionBits[2]);
        }
    }
}
