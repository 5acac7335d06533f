using System.Collections.Generic;
using System.Linq;

namespace CourierPlatform.Core.Courier
{
    /// <summary>
    /// Журнал действий с токенами подписки учётной записи (созданные и удалённые токены), которые
    /// применяются при сохранении настроек или отменяются при отказе от изменений.
    /// </summary>
    public class ReversibleTokenActions
    {
        public List<TokenInfo> Created { get; private set; } = new List<TokenInfo>();

        public List<TokenInfo> Deleted { get; private set; } = new List<TokenInfo>();

        public ReversibleTokenActions DeepClone() => new ReversibleTokenActions
        {
            Created = Created.Select(x => x.DeepClone()).ToList(),
            Deleted = Deleted.Select(x => x.DeepClone()).ToList()
        };
    }
}
