/*
 * Subclass of ExtraInfoManagerBase that adds no members of its own.
 */
using UnityEngine;

public class HotdogExtraInfoManager : ExtraInfoManagerBase
{
}
