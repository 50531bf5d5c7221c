using System;

namespace Components.Unity.ActiveLogic
{
    /// <summary>
    /// A store that sells one product at a time and answers whether it was paid.
    /// </summary>
    public interface IShop
    {
        bool IsProcessing { get; }

        string CurrentProduct { get; }

        void Buy(string product, Action<bool> callback);
    }
}
