/*
 * Contract for objects that can be reset for reuse and also disposed.
 */
using System;

namespace Auxiliary.Algorithm {
    public interface IRecyclable : IDisposable{
        void Recycle();
    }
}
