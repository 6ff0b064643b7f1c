/*
 * Holds inspector-filled pools of floor decoration prefabs and background colors, and picks one
 * entry from a pool by a seed. GetElementOfType routes an ElementType to the getter for that pool.
 * Each getter uses the seed modulo the pool length, so the same seed always gives the same entry
 * and any non-negative seed wraps into range. A negative seed leaves a negative remainder and an
 * out-of-range index, and an empty pool makes the modulo throw DivideByZeroException.
 */
using UnityEngine;

public class FloorVisualElementsManager : MonoBehaviour {
    /// <summary>
    /// Each value selects one Transform pool in GetElementOfType; colors have no value here and are
    /// read through GetColorOfBackground.
    /// </summary>
    public enum ElementType {
        FloorLayout,
        FloorMediumElement,
        FloorLargeElement,
        FloorDoor,
        FloorRightWallElement,
        FloorCeilingElement,
        FloorWindowElement,
        FloorLayoutWallPicture,
        FloorBackgroundPredefinedColor,
        FloorBackgroundRandomColor,
        FloorUniqueWallDecoration,
    }

    private static FloorVisualElementsManager                       m_singleton             = null;

    public Transform[]                                              m_floorLayouts;
    public Transform[]                                              m_floorBackgroundsPredefinedColor;
    public Transform[]                                              m_floorBackgroundsRandomColor;
    /// <summary>
    /// Read only by GetColorOfBackground, which picks from it by the same seed modulo as the
    /// Transform pools.
    /// </summary>
    public Color[]                                                  m_colorsOfBackground;
    public Transform[]                                              m_floorLayoutDoors;
    public Transform[]                                              m_floorLayoutCeilingElements;
    public Transform[]                                              m_floorLayoutLargeElements;
    public Transform[]                                              m_floorLayoutRightWallElements;
    public Transform[]                                              m_floorLayoutWindows;
    public Transform[]                                              m_floorLayoutWallPictures;
    public Transform[]                                              m_floorLayoutMediumElements;
    [Header("Only 1 Unique Wall deco in room")]
    public Transform[]                                              m_floorLayoutUniqueWallDecoration;

    public static FloorVisualElementsManager Singleton {
        get {
            if (m_singleton == null) {
                GameObject inst = (GameObject)Instantiate(Resources.Load("FloorVisualElementsManager"));
                m_singleton = inst.GetComponent<FloorVisualElementsManager>();
            }

            return m_singleton;
        }
    }

    /// <summary>
    /// Each current enum member has a case, so the final null is reached only by a cast value
    /// outside the enum.
    /// </summary>
    public Transform GetElementOfType(ElementType type, int seed) {
        switch (type) {
            case ElementType.FloorLayout:
                return GetFloorLayout(seed);

            case ElementType.FloorDoor:
                return GetFloorDoors(seed);

            case ElementType.FloorLargeElement:
                return GetFloorLargeElement(seed);

            case ElementType.FloorMediumElement:
                return GetFloorMediumElement(seed);

            case ElementType.FloorCeilingElement:
                return GetFloorSilingElement(seed);

            case ElementType.FloorRightWallElement:
                return GetFloorRightWallElement(seed);

            case ElementType.FloorWindowElement:
                return GetFloorWindowElement(seed);

            case ElementType.FloorLayoutWallPicture:
                return GetFloorLayoutWallPicture(seed);

            case ElementType.FloorBackgroundPredefinedColor:
                return GetFloorBackgroundPredefinedColor(seed);

            case ElementType.FloorBackgroundRandomColor:
                return GetFloorBackgroundsRandomColor(seed);

            case ElementType.FloorUniqueWallDecoration:
                return GetFloorUniqueWallDecoration(seed);
        }

        return null;
    }

    public Color GetColorOfBackground(int seed) {
        // With 5 colors, seed 12 picks index 2, and seed 5 wraps back to index 0.
        return m_colorsOfBackground[seed % m_colorsOfBackground.Length];
    }

    public Transform GetFloorBackgroundPredefinedColor(int seed) {
        // Works like the other getters: with 3 backgrounds, seed 4 returns the one at index 1.
        return m_floorBackgroundsPredefinedColor[seed % m_floorBackgroundsPredefinedColor.Length];
    }

    public Transform GetFloorBackgroundsRandomColor(int seed) {
        // This pool is separate from the predefined-color pool, so the same seed can pick
        // different indices in the two when their lengths differ.
        return m_floorBackgroundsRandomColor[seed % m_floorBackgroundsRandomColor.Length];
    }

    public Transform GetFloorMediumElement(int seed) {
        return m_floorLayoutMediumElements[seed % m_floorLayoutMediumElements.Length];
    }

    public Transform GetFloorLargeElement(int seed) {
        return m_floorLayoutLargeElements[seed % m_floorLayoutLargeElements.Length];
    }

    public Transform GetFloorLayout(int seed) {
        // Given the same seed, every pool wraps independently, so seed 7 picks index 1 from a pool
        // of 3 and index 3 from a pool of 4.
        return m_floorLayouts[seed % m_floorLayouts.Length];
    }

    public Transform GetFloorWindowElement(int seed) {
        return m_floorLayoutWindows[seed % m_floorLayoutWindows.Length];
    }

    public Transform GetFloorDoors(int seed) {
        return m_floorLayoutDoors[seed % m_floorLayoutDoors.Length];
    }

    public Transform GetFloorRightWallElement(int seed) {
        return m_floorLayoutRightWallElements[seed % m_floorLayoutRightWallElements.Length];
    }

    public Transform GetFloorSilingElement(int seed) {
        // Reads the ceiling pool, the one that FloorCeilingElement routes to.
        return m_floorLayoutCeilingElements[seed % m_floorLayoutCeilingElements.Length];
    }

    public Transform GetFloorLayoutWallPicture(int seed) {
        return m_floorLayoutWallPictures[seed % m_floorLayoutWallPictures.Length];
    }

    public Transform GetFloorUniqueWallDecoration(int seed) {
        // The header on this pool asks for one such decoration per room; this getter itself
        // returns one entry and keeps no count.
        return m_floorLayoutUniqueWallDecoration[seed % m_floorLayoutUniqueWallDecoration.Length];
    }
}
