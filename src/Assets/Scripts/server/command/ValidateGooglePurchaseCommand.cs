/*
 * Builds a session-bound POST to /shop/googleplay/validate. Its JSON body carries the receipt of a
 * purchased store Product, which SetPurchasedProduct copies in before GetPayload serializes it
 * with JsonUtility.
 */
using aldetor.server;
using UnityEngine;
using UnityEngine.Purchasing;

namespace aldetor.server.command
{
    public class ValidateGooglePurchaseCommand : IServerCommand
    {
        [System.Serializable]
        public class Payload
        {
            public string receipt;
        }
        
        private string userId;
        private Payload payload;

        public ValidateGooglePurchaseCommand(string _userId)
        {
            userId = _userId;
            payload = new Payload();
        }

        public void SetPurchasedProduct(Product _product)
        {
            // A product without a receipt leaves the receipt field as it was, which is null on a
            // fresh command.
            if (_product.hasReceipt)
            {
                payload.receipt = _product.receipt;
            }
        }

        public bool requiresSessionId()
        {
            return true;
        }

        public bool isPost()
        {
            return true;
        }

        public string GetUrl()
        {
            return "/shop/googleplay/validate";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }
    }
}
