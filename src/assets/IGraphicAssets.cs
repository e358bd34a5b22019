/*
 * Contract for sprite lookups by resource, tile kind, variant and direction, plus SetTile, which
 * fills a building renderer and a tile renderer itself.
 */
using UnityEngine;
using meldenex.data;

namespace meldenex.assets
{
    public interface IGraphicAssets
    {
        Sprite GetDrill(ResourceType type);
        /// <summary>
        /// When omitted, var defaults to 1 here and cityLevel to 0 below, bound at each call site.
        /// </summary>
        Sprite GetSprite(TileType type, int var = 1);
        void SetTile(BuildingType type, SpriteRenderer building, SpriteRenderer tile, int cityLevel = 0);
        Sprite GetCloud(int var = 1);
        Sprite GetZeppelin(int direction);
        Sprite GetTrain(Direction dir);
        Sprite GetTrainMid(Direction dir);
    }
}
