namespace NetworkMessage
{
    /// <summary>
    /// A fixed-capacity array: array holds the storage, Length the number of elements in use.
    /// </summary>
    public struct GenericArray<T>
    {
        public T[] array;
        public byte Length;

        public GenericArray(int capacity)
        {
            array = new T[capacity];
            Length = 0;
        }

        public T this[int index]
        {
            get { return array[index]; }
            set { array[index] = value; }
        }
    }
}
