/*
 * Wraps one Kakao SDK push option value in a plain class.
 */
using Kakaogame.SDK;

public class KGPushOptionWrapper
{
    public KGPushOption pushType;
}
