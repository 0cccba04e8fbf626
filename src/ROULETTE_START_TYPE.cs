/// <summary>
/// How a card roulette starts: NONE spins from a random card, TIKET starts half a card off the
/// grid on the drawn card (m_nRouletteStartBtnType; 0 is no start button).
/// </summary>
public enum ROULETTE_START_TYPE
{
    ROULETTE_START_TYPE_NONE = 0,
    ROULETTE_START_TYPE_TIKET,
}
