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

        /// <summary>
        /// Токен добавлен: отменяет его удаление в этом журнале или записывается как созданный.
        /// </summary>
        public void Create(TokenInfo token)
        {
            if (Deleted.RemoveAll(x => x.Token == token.Token) == 0)
                Created.Add(token);
        }

        /// <summary>
        /// Токен удалён: отменяет его создание в этом журнале или записывается как удалённый.
        /// </summary>
        public void Delete(TokenInfo token)
        {
            if (Created.RemoveAll(x => x.Token == token.Token) == 0)
                Deleted.Add(token);
        }

        public ReversibleTokenActions DeepClone() => new ReversibleTokenActions
        {
            Created = Created.Select(x => x.DeepClone()).ToList(),
            Deleted = Deleted.Select(x => x.DeepClone()).ToList()
        };
    }
}
