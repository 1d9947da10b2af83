/*
 * Maps a team id and name to its alternative names, and can write them out for debugging.
 */
using UnityEngine;
using System.Text;

public class FanTeamData {

    public int id;

    public string name;

    public string[] aliases;

    // -------------------------------------------------------------------------
    public void DebugDescribe(StringBuilder sb) {
        sb.Append(id);
        sb.Append(" ");
        sb.Append(name);
        sb.Append(" (");
        // The alias count comes straight before the list, e.g. "5 Name (2<a>,<b>)"; aliases must
        // not be null.
        sb.Append(aliases.Length);
        for (int i = 0 ; i < aliases.Length ; ++i) {
            if (i > 0) {
                sb.Append(",");
            }
            sb.Append("<" + aliases[i] + ">");
        }
        sb.Append(")");
    }
}
