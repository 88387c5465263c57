/*
 * Pairs an ABInfo with an integer count; nothing here changes the count.
 */
using UnityEngine;

class LoadedSharedTextrueItem
{
    public ABInfo ABInfo;

    public int      Count;
}
