/*
 * A disposable speech encoder contract with no members of its own.
 */
using System;

namespace GarriTor.Encoder
{
    internal interface ISpeechEncoder : IDisposable
    {
    }
}
