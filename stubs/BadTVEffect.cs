// Stand-in for the bad-TV screen image effect on the camera. It is a renderer effect, so here it
// only holds the switch that FinalSequenceController sets.
using UnityEngine;

public class BadTVEffect : MonoBehaviour
{
    public bool on;
}
