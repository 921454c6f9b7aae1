/*
 * Random numbers from Unity's global generator, which the constructor reseeds with a value drawn
 * from it.
 */
using System;
using UnityEngine;

public class RandomService : IRandomService
{
    private int seed;

    public RandomService()
    {
        int seed = GetInt(0, 100000);
        UnityEngine.Random.InitState(seed);
    }
    public float GetFloat(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Integer Range excludes max, so GetInt(0, 3) yields 0, 1 or 2.
    /// </summary>
    public int GetInt(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
