/*
 * Declares interfaces for a player object that updates each frame, is torn down, plays animations
 * by name and exposes its transform, and for a panel that attaches and removes labels and sprite
 * animations on given GameObjects, plus two character classification enums.
 */
using UnityEngine;

namespace CinemaDirectorExtern
{
    public interface ICinemaLocalPlayer
    {
        void Update();
        void Destroy();
        void PlayAnim(string animName);
        Transform GetTransform();
    }

    public interface ICinemaPanel
    {
        UILabel CreateBubble(GameObject go);
        UISpriteAnimation CreateExpression(GameObject go);
        bool DestoryBubble(GameObject go);
        bool DestoryExpression(GameObject go);
        UILabel GetCaptionLabel();
        void CloseSelf();
        UIEventListener GetCinemaUIButton();
    }

    public enum eLCharacterSource
    {
        ByCreated = 0,
        FromScene = 1,
    }

    public enum eLCharacterType
    {
        LeadingActor = 0,
        Monster = 1,
        Npc = 2,
        None = 3,
    }
}
