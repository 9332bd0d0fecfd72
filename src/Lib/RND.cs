/*
 * FlipCoin logs a uniform random value and returns true above 0.5.
 */
using System;
using UnityEngine;

namespace Lib
{
    public class RND
    {
        public static bool FlipCoin()
        {
            float val = UnityEngine.Random.value;
            Debug.Log(val);
            return val > 0.5f;
        }
    }
}
