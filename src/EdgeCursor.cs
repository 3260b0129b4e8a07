/*
 * Switches the mouse cursor to one of four assigned textures, or back to the default, with the
 * hotspot at the texture's top-left corner.
 */
using UnityEngine;

public class EdgeCursor : MonoBehaviour
{
    public Texture2D horizontalCursor;
    public Texture2D verticalCursor;
    public Texture2D diagonalRightCursor;
    public Texture2D diagonalLeftCursor;

    public void SetHorizontalCursor()
    {
        Cursor.SetCursor(horizontalCursor, Vector2.zero, CursorMode.Auto);
    }

    public void SetVerticalCursor()
    {
        Cursor.SetCursor(verticalCursor, Vector2.zero, CursorMode.Auto);
    }
    public void SetDiagonalRightCursor()
    {
        Cursor.SetCursor(diagonalRightCursor, Vector2.zero, CursorMode.Auto);
    }
    public void SetDiagonalLeftCursor()
    {
        Cursor.SetCursor(diagonalLeftCursor, Vector2.zero, CursorMode.Auto);
    }
    public void ResetCursor()
    {
        // Passing null restores the system's default cursor.
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
