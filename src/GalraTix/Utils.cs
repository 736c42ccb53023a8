/*
 * Walks Unity transform hierarchies to collect or search GameObjects. The two collectors append
 * into a list the caller supplies, so the caller owns it and repeated calls add to the same
 * entries. The two finders search depth-first and return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalraTix
{
    public class Utils
    {
        public static void GetGameObjectChildrenRecursively(GameObject obj, List<GameObject> children)
        {
            foreach (Transform child in obj.transform)
            {
                // Adding the child before recursing gives pre-order, so each parent comes before
                // its own descendants; the starting object itself is never added.
                children.Add(child.gameObject);
                GetGameObjectChildrenRecursively(child.gameObject, children);
            }
        }

        public static void GetGameObjectChildren(GameObject obj, List<GameObject> children)
        {
            foreach (Transform child in obj.transform)
            {
                // Only direct children are added; grandchildren are not visited.
                children.Add(child.gameObject);
            }
        }

        public static GameObject FindGameObjectChildrenRecursively(GameObject node, string name)
        {
            GameObject objFound = null;

            // The node itself is tested first, so a matching root is returned without searching
            // below it.
            if (node.name.CompareTo(name) == 0)
            {
                objFound = node;
            }
            else
            {
                foreach (Transform child in node.transform)
                {
                    GameObject childRes = FindGameObjectChildrenRecursively(child.gameObject, name);

                    if (childRes)
                    {
                        objFound = childRes;
                        // Stopping at the first hit means earlier siblings' subtrees win over
                        // later ones.
                        break;
                    }
                }
            }

            return objFound;
        }

        public static GameObject FindGameObjectChildrenRecursivelyContainsString(GameObject node, string str)
        {
            GameObject objFound = null;

            // Contains is case-sensitive, so a node named "TowerBase" does not match "tower".
            if (node.name.Contains(str))
            {
                objFound = node;
            }
            else
            {
                foreach (Transform child in node.transform)
                {
                    GameObject childRes = FindGameObjectChildrenRecursivelyContainsString(child.gameObject, str);

                    if (childRes)
                    {
                        objFound = childRes;
                        break;
                    }
                }
            }

            return objFound;

        }
    }
}
