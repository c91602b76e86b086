// Stand-in for DigitalRuby.LightningBolt, the lightning effect: the object the bolt ends at. Nothing is drawn.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public GameObject EndObject;
    }
}
