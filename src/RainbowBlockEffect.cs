using UnityEngine;

// The effect shown when a rainbow block releases its colour.
public class RainbowBlockEffect : BlockEffect {
}
