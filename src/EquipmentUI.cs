using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Builds a black silhouette of the ship sprite for the equipment view each time the panel opens.
/// </summary>
public class EquipmentUI : MonoBehaviour
{

    public UiHandlerScript ui;
    public Image shipOutline;
    public Sprite test;

    public float opacityThreshold = 0.1f;
    private Sprite outline;

    void OnEnable() 
    {
        // Runs on every enable, creating a new texture and sprite each time; OutlineShip destroys
        // the earlier ones.
        OutlineShip();
    }

    private void OutlineShip()
    {
        // The whole texture is used, so a sprite packed in an atlas gives the entire atlas; it
        // must also be CPU-readable or GetPixels32 throws.
        Texture2D originalTexture = test.texture;

        // Create new sprite
        Texture2D transparentCopy = ConvertToTransparentAndBlack(originalTexture, opacityThreshold);
        Rect textureRect = new Rect(0, 0, transparentCopy.width, transparentCopy.height);
        // Pivot at the centre, matching the default sprite pivot.
        if (outline != null)
        {
            Destroy(outline.texture);
            Destroy(outline);
        }
        shipOutline.sprite = outline = Sprite.Create(transparentCopy, textureRect, new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Any pixel at or above threshold alpha becomes opaque black, the rest transparent; threshold
    /// 0.1 cuts at alpha 25.5, so 26 and up stay.
    /// </summary>
    Texture2D ConvertToTransparentAndBlack(Texture2D original, float threshold)
    {
        // Get the pixels from the original texture
        Color32[] original_pixels = original.GetPixels32();        

        // Create a new array to store the modified pixels
        Color32[] new_pixels = new Color32[original_pixels.Length];

        // Iterate through each pixel
        for (int i = 0; i < original_pixels.Length; i++)
        {
            // Get the alpha value of the current pixel
            byte originalAlpha = original_pixels[i].a;

            // If the original alpha is below the threshold, set the pixel to transparent black
            if (originalAlpha < threshold * 255)
            {
                // Sharp two-level cut, so soft edges become hard edges.
                new_pixels[i] = new Color32(0, 0, 0, 0); // Fully transparent black
            }
            else
            {
                // Otherwise, set the pixel to black with full alpha
                new_pixels[i] = new Color32(0, 0, 0, 255); // Fully black
            }
        }

        // Create a new Texture2D with the same width and height as the original
        Texture2D new_texture = new Texture2D(original.width, original.height);

        // Set the pixels in the new texture
        new_texture.SetPixels32(new_pixels);

        // Apply the changes
        new_texture.Apply();

        return new_texture;
    }

}
