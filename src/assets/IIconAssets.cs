/*
 * Contract mapping a ResourceType to its icon sprite through ResolveType.
 */
using UnityEngine;
using meldenex.data;

namespace meldenex.assets
{
    public interface IIconAssets
    {
        Sprite ResolveType(ResourceType type);
    }
}
