using UnityEngine;

public static class FindDeepExtension
{
    /// <summary>
    /// A descendant with that name at any depth, or null.
    /// </summary>
    public static Transform FindDeep(this Transform self, string name)
    {
        foreach (Transform child in self)
        {
            if (child.name == name)
            {
                return child;
            }
            var found = child.FindDeep(name);
            if (found)
            {
                return found;
            }
        }
        return null;
    }
}
