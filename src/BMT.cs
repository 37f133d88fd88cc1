/*
 * Returns a random 2D point built from a normal distribution, using the polar form of the
 * Box-Muller transform. It draws points in the square until one lands strictly inside the unit
 * circle, then scales both coordinates and clamps each to [-1, 1].
 */
using System;
using UnityEngine;

public class BMT {
    public static Vector2 BoxMullerTransform() {
        bool found = false;

        int count = 0;
    
        Vector2 result = Vector2.zero;

        // After 20 rejected draws the loop gives up and returns Vector2.zero. About 21% of draws
        // fall outside the circle, so twenty misses in a row almost never happens.
        while (!found && count < 20) {
            count++;
            float x1 = UnityEngine.Random.Range(-1f, 1f);
            float x2 = UnityEngine.Random.Range(-1f, 1f);

            float w = x1 * x1 + x2 * x2;

            // Zero is rejected as well, because Log(0) is negative infinity and dividing by w
            // would divide by zero.
            if (w > 1 || w == 0) continue;
            
            // The factor -0.5 narrows the spread to a standard deviation of 0.5 before clamping.
            float p = Mathf.Sqrt((-0.5f * Mathf.Log(w)) / w);
            
            result = new Vector2(Mathf.Clamp(x1 * p, -1, 1), Mathf.Clamp(x2 * p, -1, 1));

            return result;
        }
        return result;
    }
}
