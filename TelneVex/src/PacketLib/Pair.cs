namespace TelneVex.PacketLib
{
    /// <summary>
    /// Two values kept together, such as a handler's attribute and its method.
    /// </summary>
    public class Pair<TFirst, TSecond>
    {
        public TFirst First { get; private set; }
        public TSecond Second { get; private set; }

        public Pair(TFirst TempFirst, TSecond TempSecond)
        {
            First = TempFirst;
            Second = TempSecond;
        }
    }
}
