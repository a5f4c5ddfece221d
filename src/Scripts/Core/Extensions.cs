using System;

public static class Extensions {

    // A random element of the array (default when it is empty)
    public static T SelectRandom<T>(this T[] array) {
        if (array == null || array.Length == 0) {
            return default(T);
        }
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static void ForEach<T>(this T[] array, Action<T> action) {
        foreach (T item in array) {
            action(item);
        }
    }
}
