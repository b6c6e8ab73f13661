/*
 * Contract for a purchase client that initializes, requests products, and buys or looks up a
 * product's title and price by shop index.
 */
using System;

namespace VellaRel {

public interface IPurchaseClient {
    void    Init();
    bool    IsRecvProducts  { get; set; }
    void    RequestProducts();
    void    BuyProduct( long shopIdx, Action<bool> callback );
    string  GetTitle( long shopIdx );
    string  GetPrice( long shopIdx );
    bool    IsDebug         { get; set; }
}

} // namespace VellaRel
