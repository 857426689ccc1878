using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// A stack that keeps only its last maxSize items: pushing onto a full stack drops the oldest.
    /// Pop and Peek on an empty stack give default(T).
    /// </summary>
    public class FixedSizeStack<T>
    {
        private readonly LinkedList<T> _items = new LinkedList<T>();
        private readonly int _maxSize;

        public FixedSizeStack(int maxSize)
        {
            _maxSize = maxSize;
        }

        public void Push(T item)
        {
            _items.AddLast(item);
            if (_items.Count > _maxSize)
            {
                _items.RemoveFirst();
            }
        }

        public T Pop()
        {
            T item = Peek();
            if (_items.Count > 0)
            {
                _items.RemoveLast();
            }
            return item;
        }

        public T Peek()
        {
            return _items.Count > 0 ? _items.Last.Value : default(T);
        }
    }
}
