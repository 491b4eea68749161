/*
 * Loads an image file from disk into a new Texture2D. The whole file is read into a byte array,
 * the stream is released, and then the bytes are decoded; a missing path returns null.
 */
using UnityEngine;


public class ImageUitl
{
    /// <summary>
    /// 通过文件流加载图片
    /// </summary>
    /// <param name="path">图片路径</param>
    /// <param name="width">设置图片宽度</param>
    /// <param name="height">设置图片高度</param>
    /// <returns></returns>
    public static Texture2D LoadImageByIO(string path, int width, int height)
    {
        if(!System.IO.File.Exists(path))
        {
            return null;
        }
        System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open);
        //把流的索引位置移动到开头
        fileStream.Seek(0, System.IO.SeekOrigin.Begin);
        byte[] bytes = new byte[fileStream.Length];
        //读取字节流
        fileStream.Read(bytes, 0, (int)fileStream.Length);
        //关闭读写流，防止占用
        fileStream.Close();
        //清空所有资源
        fileStream.Dispose();
        fileStream = null;
        // LoadImage resizes the texture to the decoded image when it succeeds, so width and height
        // only set its starting size.
        Texture2D texture = new Texture2D(width, height);
        //读取字节流把图片转为Texture2D
        texture.LoadImage(bytes);
        return texture;
    }
}
