namespace PriveLio.MultiPlayer
{
    /// <summary>Command byte that leads every realtime match message.</summary>
    public enum PACKET : byte
    {
        READY,
        PLAY,
        FIN,
        REQFIN,
        REMATCH
    }
}
