using UnityEngine;

// The effect shown over the 3x3 a bomb releases.
public class NineReleaseEffect : BlockEffect {
}
