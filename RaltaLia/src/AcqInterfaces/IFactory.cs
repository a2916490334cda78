/*
 * Type-keyed factory contract. CreateInstance and GetInstanceOf handle one instance per type,
 * while the Multi calls keep several per type under an int index, with GetNbInstance counting them
 * and RemoveInstance dropping one.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia.AcqInterfaces
{
    internal interface IFactory
    {
        [ComVisible(true)]
        object CreateInstance(Type interfaceType, object[] args);

        [ComVisible(true)]
        object GetInstanceOf(Type type);

        [ComVisible(true)]
        object CreateMultiInstance(Type interfaceType, int index, object[] args);

        [ComVisible(true)]
        object GetMultiInstanceOf(Type type, int index);

        [ComVisible(true)]
        int GetNbInstance(Type type);

        [ComVisible(true)]
        void RemoveInstance(Type type, int index);
    }
}
