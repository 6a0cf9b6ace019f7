/*
 * Cycles an Image through a sprite list at a fixed interval while active is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ImageAnimation : MonoBehaviour
{
    public Image imageSource;
    public List<Sprite> sprites;
    float timer;
    public float switchSpeed;
    int index;
    public bool active;
    // Use this for initialization
    void Start()
    {
        timer = switchSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            timer -= Time.deltaTime * 1f;

            // With switchSpeed 0.2 and three sprites, sprites 0, 1 and 2 appear at 0.2, 0.4 and
            // 0.6 s, then 0 again at 0.8 s; time past zero is dropped on reset.
            if (timer <= 0)
            {
                imageSource.sprite = sprites[index];
                index++;
                timer = switchSpeed;
                if (index >= sprites.Count)
                {
                    index = 0;
                }
            }
        }
    }
}
