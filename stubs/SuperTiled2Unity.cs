// Stand-in for SuperTiled2Unity, the importer of Tiled maps: the components that an imported map
// carries on its layers and objects, and the string helper the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SuperTiled2Unity
{
    public class SuperObject : MonoBehaviour
    {
        public string m_Type;
    }

    [Serializable]
    public class CustomProperty
    {
        public string m_Name;
        public string m_Value;
    }

    public class SuperCustomProperties : MonoBehaviour
    {
        public List<CustomProperty> m_Properties = new List<CustomProperty>();
    }

    public class SuperLayer : MonoBehaviour { }

    public class SuperTileLayer : SuperLayer { }

    public class SuperObjectLayer : SuperLayer { }

    public static class StringExtensions
    {
        public static int ToInt(this string value) => int.Parse(value, CultureInfo.InvariantCulture);
    }
}
