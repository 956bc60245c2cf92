namespace WarehouseControlSystem.Bel
{
    //消息类型
    public enum EMsgType
    {
        /// <summary>
        /// Message source kinds: scanner, and lift (提升机) variants.
        /// </summary>
        Smq = 0,
        TsjSc = 1,
        TsjXc = 2,
        TsjSmq = 3
    }
}
