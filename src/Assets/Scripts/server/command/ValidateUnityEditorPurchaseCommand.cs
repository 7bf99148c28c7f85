/*
 * Builds a session-bound POST to /shop/unityeditor/validate whose JSON body identifies a purchase
 * by its product definition id and its transaction id, serialized with JsonUtility.
 */
using aldetor.server;
using UnityEngine;
using UnityEngine.Purchasing;

namespace aldetor.server.command
{
    public class ValidateUnityEditorPurchaseCommand : IServerCommand
    {
        [System.Serializable]
        public class Payload
        {
            public string transactionId;
            public string productId;
        }
        
        private string userId;
        private Payload payload = new Payload();

        public ValidateUnityEditorPurchaseCommand(string _userId)
        {
            userId = _userId;
        }

        public void SetPurchasedProduct(Product _product)
        {
            // Unlike the Apple and Google validators, this reads no receipt and does not check
            // hasReceipt, so each call overwrites both ids unconditionally.
            payload.productId = _product.definition.id;
            payload.transactionId = _product.transactionID;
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
            return "/shop/unityeditor/validate";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }
    }
}
