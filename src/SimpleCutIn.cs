/*
 * A cut-in with no behaviour beyond the shared base.
 */
using UnityEngine;

public class SimpleCutIn : AbstractCutIn
{
}
