/*
 * Tracks how many of each consumable ability item the player holds. Counts are filled from server
 * inventory responses and lowered locally when an item is used. InventoryChanged fires when a
 * response changes a count or an item is used, and using an item also queues a UseAbilityCommand
 * so the server learns of it.
 */
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;
using System;
using System.Collections.Generic;

namespace aldetor
{
    public class InventoryManager
    {
        public event Action InventoryChanged;

        /// <summary>
        /// Item count per ability id; an unknown id counts as zero.
        /// </summary>
        private Dictionary<string, int> abilityItems;
        private static InventoryManager instance;

        private InventoryManager()
        {
            abilityItems = new Dictionary<string, int>();
            ServerQueue.Instance.AddHandler<InventoryResponse>(onInventoryReceived);
        }

        public static InventoryManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InventoryManager();
                }
                return instance;
            }
        }

        public int GetAbilityCount(string _id)
        {
            if (abilityItems.ContainsKey(_id))
            {
                return abilityItems[_id];
            }
            return 0;
        }

        /// <summary>
        /// Only items in the response are added or updated, and ids missing from it keep their
        /// previous counts. The event fires once, and only if some count differed.
        /// </summary>
        private void onInventoryReceived(IServerResponse _serverResponse)
        {
            InventoryResponse response = _serverResponse as InventoryResponse;
            bool changed = false;
            for (int i = 0; i < response.ability.Count; i++)
            {
                InventoryResponse.InventoryItem item = response.ability[i];
                if (!abilityItems.ContainsKey(item.id))
                {
                    abilityItems.Add(item.id, item.count);
                    changed = true;
                }
                else if (abilityItems[item.id] != item.count)
                {
                    abilityItems[item.id] = item.count;
                    changed = true;
                }
            }
            if (changed)
            {
                SignalInventoryChanged();
            }
        }

        private void SignalInventoryChanged()
        {
            if (InventoryChanged != null)
            {
                InventoryChanged();
            }
        }

        /// <summary>
        /// The local count drops before the command is queued, so listeners see the new count at
        /// once. Returns false without queuing when the count is zero or the id is unknown.
        /// </summary>
        public bool UseAbilityItem(ShipConfig _shipConfig, ConsumableAbilityConfig _abilityConfig)
        {
            if (abilityItems.ContainsKey(_abilityConfig.id) && abilityItems[_abilityConfig.id] > 0)
            {
                abilityItems[_abilityConfig.id]--;

                UseAbilityCommand command = new UseAbilityCommand(LocalDataManager.Instance.GetUserId());
                command.SetAbility(_shipConfig, _abilityConfig);
                ServerQueue.Instance.QueueCommand(command, null);

                SignalInventoryChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changes only the local count and raises no InventoryChanged.
        /// </summary>
        public void CheatAbilityItem(ConsumableAbilityConfig _config, int _count)
        {
            if (!abilityItems.ContainsKey(_config.id))
            {
                abilityItems.Add(_config.id, 0);
            }
            abilityItems[_config.id] += _count;
        }
    }
}
