/*
 * Decodes base64 text or raw bytes into a Texture2D, and computes a size that fits inside target
 * bounds while keeping the aspect ratio.
 */
using UnityEngine;
using System;

public class TextureUitl 
{
    public static Texture2D BttetoPic(string base64, int width,int height)
    {
        Texture2D texture = new Texture2D(width, height);
        byte[] bytes = Convert.FromBase64String(base64);
        texture.LoadImage(bytes);
        return texture;
    }

    public static Texture2D BttetoPicByByte(byte[] bytes, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.LoadImage(bytes);
        return texture;
    }
    
    /// <summary>
    /// Example: target 300 high and 400 wide, image 900 high and 800 wide. The width gives ratio
    /// 0.5 and height 450, which is too tall, so the ratio becomes 300/900 and the result is 300 by
    /// 266. An image within bounds keeps ratio 1, so nothing is enlarged.
    /// </summary>
    public static void GetCutSize(int targetHeight, int targetWidth, int curHeight, int curWidth,ref int newHeight,ref int newWidth)
    {
        int maxHeight = targetHeight;
        int maxWidth = targetWidth;
        int w = curWidth;
        int h = curHeight;

        float yRatio = 1f;
        if (w > maxWidth)
        {
            yRatio = (float)maxWidth / w;
        }


        //如果按等比缩放，以宽为标准，高度未超过限制
        newHeight = (int)(h * yRatio);
        if (newHeight > maxHeight)
        {
            //如果按等比缩放，高度超过限制，则以高度为标准，重新计算
            yRatio = (float)maxHeight / h;
        }

        newHeight = (int)(h * yRatio);
        newWidth = (int)(w * yRatio);
    }
}
