using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

//containers for XML for Unity deserialization
//Class is not assigned to any GameObject but it is referenced in other classes
[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer {
 /// <summary>
 /// Expects the layout stringresources &gt; strings &gt; string, with the id as an attribute and
 /// each language as a child element.
 /// </summary>
 [XmlArray("strings"), XmlArrayItem("string")]
 public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}

public class XMLLocalizedStringNode {
      //reference node's attribute to declared variable
      [XmlAttribute("id")]
      public string id;
      /// <summary>
      /// Field names must match the language codes in LocalizationManager.languages because they
      /// are looked up by name.
      /// </summary>
      public string en;
      public string sk;
      public string es;
      public string pt;
      public string it;
      public string de;
      public string fr;
      public string ru;
      public string chn;
      public string chns;
}
