// Stand-in for the Road Crossing game template (not the template): only the fields the game's scripts set or read.
using UnityEngine;

namespace RoadCrossing
{
    public class RCGGameController : MonoBehaviour
    {
        public float deathLineSpeed;
        public float deathLineSpeedIncrease;
        public float deathLineSpeedMax;
        public float initialDelay;
    }

    public class RCGPlayer : MonoBehaviour
    {
        public AnimationClip animationMove;
        public AnimationClip animationCoin;
    }
}
