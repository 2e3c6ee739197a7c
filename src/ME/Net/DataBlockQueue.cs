/*
 * Holds byte blocks in a linked list, and every access locks that list so several threads can
 * share one queue. Blocks can be added at either end but are only read from the front. PushFront
 * places a block ahead of all the others. Peek and Pop return DataBlock.Empty instead of throwing
 * when the list is empty.
 */
using System.Collections.Generic;

namespace ME.Net
{
    public class DataBlockQueue
    {
        private LinkedList<DataBlock> _sendQ = new LinkedList<DataBlock>();

        public DataBlockQueue()
        {
        }

        public int count {
            get {
                lock (_sendQ) {
                    return _sendQ.Count;
                }
            }
        }

        public DataBlock Peek()
        {
            lock (_sendQ) {
                if (_sendQ.Count > 0)
                    return _sendQ.First.Value;
                else
                    return DataBlock.Empty;
            }
        }

        public DataBlock Pop()
        {
            DataBlock data = DataBlock.Empty;

            // Reading and removing the first block happen under one lock, so two callers never
            // take the same block.
            lock (_sendQ) {
                if (_sendQ.Count > 0) {
                    data = _sendQ.First.Value;
                    _sendQ.RemoveFirst();
                }
            }

            return data;
        }

        public void PushFront(DataBlock d)
        {
            lock (_sendQ) {
                _sendQ.AddFirst(d);
            }
        }
    
        public void PushBack(DataBlock d)
        {
            lock (_sendQ) {
                _sendQ.AddLast(d);
            }
        }
    }
}
