/*
 * Declares an APIResponse subtype that adds no fields or behaviour.
 */
using UnityEngine;

class BuyInAPIResponse : APIResponse{
    public BuyInAPIResponse() {
    }
}
