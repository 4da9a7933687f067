/*
 * Recolors every vertex of a Text mesh by its height. Each vertex gets a color from bottomColor at
 * the lowest vertex to topColor at the highest. center moves the height where their 50/50 blend is
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// 文字渐变
/// </summary>
[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(Text))]
public class UICustomTextGradient : BaseMeshEffect
{
    /// <summary>
    /// 開始時の色
    /// </summary>
    public Color32 topColor = Color.white;

    /// <summary>
    /// 終了時の色
    /// </summary>
    public Color32 bottomColor = Color.black;

    /// <summary>
    /// 色の中心(0-1の中心指定)
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float center = 0.5f;

    /// <summary>
    /// 頂点色変更
    /// </summary>
    /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {
        //Activeでない場合は何もしない
        if (!IsActive())
            return;

        //頂点がなければ終了
        int count = vh.currentVertCount;
        if (count == 0)
            return;

        // Copies the vertices first, because the Y range must be known before any color can be
        // assigned.
        List<UIVertex> vertexs = new List<UIVertex>();
        for (int i = 0; i < count; i++)
        {
            var vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, i);
            vertexs.Add(vertex);
        }

        //Yがプラスの方向に増えていくようなので、ここのmax,minは逆の指定の方が分かりやすいかもしれません。
        float max = vertexs[0].position.y;
        float min = vertexs[0].position.y;

        // Both bounds start at vertex 0, so the else-if is enough to track the minimum.
        for (int i = 1; i < count; ++i)
        {
            float y = vertexs[i].position.y;
            if (y > max)
            {
                max = y;
            }
            else if (y < min)
            {
                min = y;
            }
        }

        //上下の高さ
        float height = max - min;

        for (int i = 0; i < count; ++i)
        {
            var vertex = vertexs[i];
            //新グラデーション
            Color32 center_color = CenterColor(bottomColor, topColor, (vertex.position.y - min) / height);
            vertex.color = center_color;
            vh.SetUIVertex(vertex, i);
        }
    }

    /// <summary>
    /// 文字のグラデーションの計算
    /// </summary>
    Color32 CenterColor(Color32 bc, Color32 tc, float time)
    {
        // A center of exactly 0 or 1 paints every vertex one color, and that also avoids dividing
        // by zero below.
        if (center == 0)
        {
            return bc;
        }
        else if (center == 1)
        {
            return tc;
        }
        else
        {
            // cc is always the midpoint blend; center only moves where it is reached. With center
            // 0.25, a fraction of 0.125 gives halfway from bottom to cc. A fraction of 0.625 gives
            // (0.625-0.25)/0.75 = 0.5, halfway from cc to top.
            Color32 cc = Color32.Lerp(bottomColor, topColor, 0.5f);
            Color32 color = tc;

            if (time < center)
            {
                color = Color32.Lerp(bottomColor, cc, time / center);
            }
            else
            {
                color = Color32.Lerp(cc, topColor, (time - center) / (1.0f - center));
            }

            return color;
        }
    }
}
