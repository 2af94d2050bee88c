using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class Utilities
{
    /// <summary>
    /// Reads cell [q + N, r + N]; a hex outside the array reads as null (or the default value).
    /// </summary>
    public static T GetHexMatrixValue<T>(T[,] mtx, int N, Hex h)
    {
        if (!IsInMatrix(mtx, N, h))
        {
            return default(T);
        }
        return mtx[h.q + N, h.r + N];
    }

    /// <summary>
    /// Writes cell [q + N, r + N]; a hex outside the array is not written.
    /// </summary>
    public static void SetHexMatrixValue<T>(T[,] mtx, int N, Hex h, T value)
    {
        if (IsInMatrix(mtx, N, h))
        {
            mtx[h.q + N, h.r + N] = value;
        }
    }

    static bool IsInMatrix<T>(T[,] mtx, int N, Hex h)
    {
        int i = h.q + N;
        int j = h.r + N;
        return i >= 0 && i < mtx.GetLength(0) && j >= 0 && j < mtx.GetLength(1);
    }

    /// <summary>
    /// Halfway from the colour to white, alpha kept; used for the drop preview.
    /// </summary>
    public static Color getLighterColor(Color color)
    {
        return new Color(color.r + (1 - color.r) * 0.5f, color.g + (1 - color.g) * 0.5f, color.b + (1 - color.b) * 0.5f, color.a);
    }

    public static void Shuffle(int[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }
    }

    /// <summary>
    /// Counts the text up from `from` over `duration` seconds, one step a frame, and ends on `to`.
    /// </summary>
    public static IEnumerator CoroutineIncreasePoint(Text text, float duration, int from, int to)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            text.text = ((int)Mathf.Lerp(from, to, t / duration)).ToString();
            yield return null;
        }
        text.text = to.ToString();
    }
}
