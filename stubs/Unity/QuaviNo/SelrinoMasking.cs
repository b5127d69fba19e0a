// Stand-in for the mask-painting asset's SelrinoMasking (namespace QuaviNo), on the lab's mud layer:
// stopTouch keeps the layer from being painted; WholeImageAlphaZero clears the whole layer.
using UnityEngine;

namespace QuaviNo
{
    public class SelrinoMasking : MonoBehaviour
    {
        public bool stopTouch;

        public void WholeImageAlphaZero()
        {
            SpriteRenderer layer = GetComponent<SpriteRenderer>();
            layer.color = new Color(layer.color.r, layer.color.g, layer.color.b, 0);
        }
    }
}
