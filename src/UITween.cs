/*
 * Animates a set of Images while Enabled is true, either pulsing their alpha or scaling their
 * sizes. FixedUpdate advances a phase value by speed per second and wraps it from above 1 down by
 * 2. It then uses the phase's absolute value clamped to 0..1, so the output falls to 0 and rises
 * back to 1. Turning Enabled off restores full alpha or the sizes saved in Start, so in size mode
 * Start must run before the tween is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITween : MonoBehaviour
{
    public enum Type
    {
        alpha,
        size
    }

    private bool _enabled;

    public Type type;
    public Image[] sprites;
    Vector2[] originalSizes;

    /// <summary>
    /// Phase in the range -1..1; its absolute value drives the output.
    /// </summary>
    private float alpha;
    public float speed;

    public bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            // Only a real change acts. Disabling an alpha tween sets the phase to 1, so the next
            // enable starts near full and fades down.
            if (_enabled != value)
            {
                switch (type)
                {
                    case Type.alpha:
                        if (!value)
                        {
                            alpha = 1f;
                            foreach (var item in sprites)
                            {
                                var c = item.color;
                                c.a = 1f;
                                item.color = c;
                            }
                        }
                        break;
                    case Type.size:
                        if (!value)
                        {
                            for (int i = 0; i < sprites.Length; i++)
                            {
                                sprites[i].rectTransform.sizeDelta = originalSizes[i];
                            }
                        }
                        break;
                }

                _enabled = value;
            }
        }
    }

    void Start ()
    {
        if (type == Type.size)
        {
            originalSizes = new Vector2[sprites.Length];

            for (int i = 0; i < sprites.Length; i++)
            {
                // The original sizes are saved once, so the scale factor never compounds.
                originalSizes[i] = sprites[i].rectTransform.sizeDelta;
            }
        }
    }

    void FixedUpdate ()
    {
        if (_enabled)
        {
            alpha += Time.fixedDeltaTime * speed;
            // For example, with speed 2 and alpha 0.98, a 0.02 s step gives 1.02, which wraps to
            // -0.98. Its magnitude stays 0.98, keeping the curve continuous.
            if (alpha > 1f)
                alpha -= 2f;

            var a = Mathf.Clamp01(Mathf.Abs(alpha));

            switch (type)
            {
                case Type.alpha:
                    foreach (var item in sprites)
                    {
                        var c = item.color;
                        c.a = a;
                        item.color = c;
                    }
                    break;
                case Type.size:
                    // The factor runs from 1.25 at a = 0 to 0.75 at a = 1 around the original
                    // size.
                    var f = 1.25f - a * 0.5f;
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i].rectTransform.sizeDelta = originalSizes[i] * f;
                    }
                    break;
            }
        }
    }
}
