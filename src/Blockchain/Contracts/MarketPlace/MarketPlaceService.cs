/*
 * Wraps one deployed marketplace contract so callers can deploy it, send state-changing
 * transactions to it and run read-only calls against it through Nethereum. A MarketPlaceService
 * instance binds a Web3 connection to one contract address, and every instance method goes through
 * the single ContractHandler built in the constructor. Contract functions come in two shapes.
 * Transactions are offered as send-only, which returns the transaction hash, and send-and-wait,
 * which returns the mined receipt. Queries run as calls and return decoded values without creating
 * a transaction. Most operations also come in two overloads: one takes a prebuilt message object,
 * and one takes plain argument values and builds the message itself.
 */
namespace Blockchain.Contracts.MarketPlace
{
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Numerics;
    using Nethereum.Hex.HexTypes;
    using Nethereum.ABI.FunctionEncoding.Attributes;
    using Nethereum.Web3;
    using Nethereum.RPC.Eth.DTOs;
    using Nethereum.Contracts.CQS;
    using Nethereum.Contracts.ContractHandlers;
    using Nethereum.Contracts;
    using System.Threading;
    using Blockchain.Contracts.MarketPlace.ContractDefinition;


    /// <summary>
    /// Holds no state beyond the connection and the handler, so one instance per contract address
    /// is all a caller needs. A different contract address needs its own instance, built either
    /// from a known address or from a fresh deployment.
    /// </summary>
    public class MarketPlaceService
    {
        /// <summary>
        /// Sends the deployment transaction, whose bytecode and constructor arguments come from
        /// marketPlaceDeployment, and polls until it is mined. The token source lets a caller stop
        /// the waiting. Cancelling cannot recall a transaction that has already been broadcast, so
        /// the contract may still be deployed after the wait is cancelled.
        /// </summary>
        public static Task<TransactionReceipt> DeployContractAndWaitForReceiptAsync(Nethereum.Web3.Web3 web3, MarketPlaceDeployment marketPlaceDeployment, CancellationTokenSource cancellationTokenSource = null)
        {
            return web3.Eth.GetContractDeploymentHandler<MarketPlaceDeployment>().SendRequestAndWaitForReceiptAsync(marketPlaceDeployment, cancellationTokenSource);
        }

        /// <summary>
        /// Returns as soon as the node accepts the deployment, yielding only the transaction hash.
        /// The contract address is not in that result, so a service cannot be built from it until
        /// the receipt for that hash has been fetched.
        /// </summary>
        public static Task<string> DeployContractAsync(Nethereum.Web3.Web3 web3, MarketPlaceDeployment marketPlaceDeployment)
        {
            return web3.Eth.GetContractDeploymentHandler<MarketPlaceDeployment>().SendRequestAsync(marketPlaceDeployment);
        }

        /// <summary>
        /// Chains the deployment and the construction: it waits for the mined receipt, then binds a
        /// new service to the address recorded in that receipt.
        /// </summary>
        public static async Task<MarketPlaceService> DeployContractAndGetServiceAsync(Nethereum.Web3.Web3 web3, MarketPlaceDeployment marketPlaceDeployment, CancellationTokenSource cancellationTokenSource = null)
        {
            var receipt = await DeployContractAndWaitForReceiptAsync(web3, marketPlaceDeployment, cancellationTokenSource);
            // The receipt is the only source of the new address this method has, which is why
            // construction must follow the await and cannot run alongside it.
            return new MarketPlaceService(web3, receipt.ContractAddress);
        }

        /// <summary>
        /// Protected, so subclasses can reach the same connection that was used to build
        /// ContractHandler.
        /// </summary>
        protected Nethereum.Web3.Web3 Web3{ get; }

        /// <summary>
        /// Public, so callers can send other message types through the same handler. It is bound
        /// once in the constructor, so the contract address cannot be changed later on an existing
        /// instance.
        /// </summary>
        public ContractHandler ContractHandler { get; }

        /// <summary>
        /// Only builds the handler locally and does not contact the node. A wrong address therefore
        /// goes unnoticed here and only shows up when a later call or transaction against it fails
        /// or returns unexpected data.
        /// </summary>
        public MarketPlaceService(Nethereum.Web3.Web3 web3, string contractAddress)
        {
            Web3 = web3;
            // GetContractHandler ties all later encoding and sending to this address and to the
            // accounts and settings already configured on web3.
            ContractHandler = web3.Eth.GetContractHandler(contractAddress);
        }

        /// <summary>
        /// Runs the function as a call against node state, optionally pinned to a given block; a
        /// null blockParameter leaves the handler's default block in place. Nothing is signed or
        /// mined, so the call costs no gas and changes nothing on chain.
        /// </summary>
        public Task<BigInteger> Available_token_countQueryAsync(Available_token_countFunction available_token_countFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Available_token_countFunction, BigInteger>(available_token_countFunction, blockParameter);
        }

        /// <summary>
        /// The function takes no input, so this overload passes null in place of a message object
        /// instead of building an empty one.
        /// </summary>
        public Task<BigInteger> Available_token_countQueryAsync(BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Available_token_countFunction, BigInteger>(null, blockParameter);
        }

        /// <summary>
        /// Signs and broadcasts a transaction and completes with its hash once the node accepts it.
        /// Whether the contract logic succeeded is not known at that point, so a caller needing
        /// that must fetch the receipt or use the waiting overload. Building the message themselves
        /// lets callers set the sender, gas and attached Ether on it.
        /// </summary>
        public Task<string> BidOnTokenRequestAsync(BidOnTokenFunction bidOnTokenFunction)
        {
             return ContractHandler.SendRequestAsync(bidOnTokenFunction);
        }

        /// <summary>
        /// Sends the same transaction but completes only when it is mined, returning the receipt
        /// with its status and logs. The token source ends the polling only; the transaction itself
        /// stays broadcast.
        /// </summary>
        public Task<TransactionReceipt> BidOnTokenRequestAndWaitForReceiptAsync(BidOnTokenFunction bidOnTokenFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(bidOnTokenFunction, cancellationToken);
        }

        /// <summary>
        /// Builds the message from the three values and sets nothing else, so the sender and gas
        /// come from the handler defaults and AmountToSend stays zero. The amount argument is
        /// ABI-encoded as a function parameter, which is separate from any Ether the transaction
        /// carries.
        /// </summary>
        public Task<string> BidOnTokenRequestAsync(BigInteger token_id, BigInteger amount, BigInteger auction_type)
        {
            var bidOnTokenFunction = new BidOnTokenFunction();
                bidOnTokenFunction.Token_id = token_id;
                bidOnTokenFunction.Amount = amount;
                bidOnTokenFunction.Auction_type = auction_type;
            
             return ContractHandler.SendRequestAsync(bidOnTokenFunction);
        }

        /// <summary>
        /// Waiting counterpart of the value overload above, with the same defaults; for example,
        /// calling with token 5, amount 100 and type 1 encodes exactly those three integers and
        /// returns the receipt once the transaction is mined.
        /// </summary>
        public Task<TransactionReceipt> BidOnTokenRequestAndWaitForReceiptAsync(BigInteger token_id, BigInteger amount, BigInteger auction_type, CancellationTokenSource cancellationToken = null)
        {
            var bidOnTokenFunction = new BidOnTokenFunction();
                bidOnTokenFunction.Token_id = token_id;
                bidOnTokenFunction.Amount = amount;
                bidOnTokenFunction.Auction_type = auction_type;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(bidOnTokenFunction, cancellationToken);
        }

        /// <summary>
        /// The function yields several values, so QueryDeserializingToObjectAsync decodes them into
        /// the fields of one BidderDetailsOutputDTO instead of the single value that QueryAsync
        /// returns.
        /// </summary>
        public Task<BidderDetailsOutputDTO> BidderDetailsQueryAsync(BidderDetailsFunction bidderDetailsFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryDeserializingToObjectAsync<BidderDetailsFunction, BidderDetailsOutputDTO>(bidderDetailsFunction, blockParameter);
        }

        /// <summary>
        /// Copies returnValue1 into the message unchanged as the function's only input, then
        /// decodes the result the same way as the overload above.
        /// </summary>
        public Task<BidderDetailsOutputDTO> BidderDetailsQueryAsync(BigInteger returnValue1, BlockParameter blockParameter = null)
        {
            var bidderDetailsFunction = new BidderDetailsFunction();
                bidderDetailsFunction.ReturnValue1 = returnValue1;
            
            return ContractHandler.QueryDeserializingToObjectAsync<BidderDetailsFunction, BidderDetailsOutputDTO>(bidderDetailsFunction, blockParameter);
        }

        /// <summary>
        /// Only through this message object can a caller attach Ether or choose the sending
        /// account. The token_type overload below leaves those settings at their defaults.
        /// </summary>
        public Task<string> BuyCardFromAdminRequestAsync(BuyCardFromAdminFunction buyCardFromAdminFunction)
        {
             return ContractHandler.SendRequestAsync(buyCardFromAdminFunction);
        }

        public Task<TransactionReceipt> BuyCardFromAdminRequestAndWaitForReceiptAsync(BuyCardFromAdminFunction buyCardFromAdminFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(buyCardFromAdminFunction, cancellationToken);
        }

        /// <summary>
        /// Sets only Token_type on the message, so this sends with no Ether attached and from
        /// whichever account the handler uses by default.
        /// </summary>
        public Task<string> BuyCardFromAdminRequestAsync(BigInteger token_type)
        {
            var buyCardFromAdminFunction = new BuyCardFromAdminFunction();
                buyCardFromAdminFunction.Token_type = token_type;
            
             return ContractHandler.SendRequestAsync(buyCardFromAdminFunction);
        }

        public Task<TransactionReceipt> BuyCardFromAdminRequestAndWaitForReceiptAsync(BigInteger token_type, CancellationTokenSource cancellationToken = null)
        {
            var buyCardFromAdminFunction = new BuyCardFromAdminFunction();
                buyCardFromAdminFunction.Token_type = token_type;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(buyCardFromAdminFunction, cancellationToken);
        }

        /// <summary>
        /// The message-object form; any Ether or gas settings the purchase needs must already be
        /// set on buy_CardFunction before the call.
        /// </summary>
        public Task<string> Buy_CardRequestAsync(Buy_CardFunction buy_CardFunction)
        {
             return ContractHandler.SendRequestAsync(buy_CardFunction);
        }

        public Task<TransactionReceipt> Buy_CardRequestAndWaitForReceiptAsync(Buy_CardFunction buy_CardFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(buy_CardFunction, cancellationToken);
        }

        /// <summary>
        /// tokenid_ and ipfs_contract are encoded in that order, the second as an ABI string
        /// argument; AmountToSend stays zero because only the two arguments are set.
        /// </summary>
        public Task<string> Buy_CardRequestAsync(BigInteger tokenid_, string ipfs_contract)
        {
            var buy_CardFunction = new Buy_CardFunction();
                buy_CardFunction.Tokenid_ = tokenid_;
                buy_CardFunction.Ipfs_contract = ipfs_contract;
            
             return ContractHandler.SendRequestAsync(buy_CardFunction);
        }

        public Task<TransactionReceipt> Buy_CardRequestAndWaitForReceiptAsync(BigInteger tokenid_, string ipfs_contract, CancellationTokenSource cancellationToken = null)
        {
            var buy_CardFunction = new Buy_CardFunction();
                buy_CardFunction.Tokenid_ = tokenid_;
                buy_CardFunction.Ipfs_contract = ipfs_contract;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(buy_CardFunction, cancellationToken);
        }

        /// <summary>
        /// Sent as a transaction, so if the contract rejects the change, that appears as a failed
        /// transaction in the receipt rather than in the hash this method returns.
        /// </summary>
        public Task<string> ChangeGalreRelCommisionRequestAsync(ChangeGalreRelCommisionFunction changeGalreRelCommisionFunction)
        {
             return ContractHandler.SendRequestAsync(changeGalreRelCommisionFunction);
        }

        public Task<TransactionReceipt> ChangeGalreRelCommisionRequestAndWaitForReceiptAsync(ChangeGalreRelCommisionFunction changeGalreRelCommisionFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(changeGalreRelCommisionFunction, cancellationToken);
        }

        /// <summary>
        /// new_commision travels as a BigInteger, so values wider than 64 bits are passed to the
        /// encoder without any truncation on this side.
        /// </summary>
        public Task<string> ChangeGalreRelCommisionRequestAsync(BigInteger new_commision)
        {
            var changeGalreRelCommisionFunction = new ChangeGalreRelCommisionFunction();
                changeGalreRelCommisionFunction.New_commision = new_commision;
            
             return ContractHandler.SendRequestAsync(changeGalreRelCommisionFunction);
        }

        public Task<TransactionReceipt> ChangeGalreRelCommisionRequestAndWaitForReceiptAsync(BigInteger new_commision, CancellationTokenSource cancellationToken = null)
        {
            var changeGalreRelCommisionFunction = new ChangeGalreRelCommisionFunction();
                changeGalreRelCommisionFunction.New_commision = new_commision;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(changeGalreRelCommisionFunction, cancellationToken);
        }

        /// <summary>
        /// Sent as a transaction, so any value the contract function returns does not reach the
        /// caller here. The resulting state has to be read afterwards with queries such as
        /// Get_Bid_winnerQueryAsync.
        /// </summary>
        public Task<string> CloseBiddingRequestAsync(CloseBiddingFunction closeBiddingFunction)
        {
             return ContractHandler.SendRequestAsync(closeBiddingFunction);
        }

        public Task<TransactionReceipt> CloseBiddingRequestAndWaitForReceiptAsync(CloseBiddingFunction closeBiddingFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(closeBiddingFunction, cancellationToken);
        }

        /// <summary>
        /// Builds the message from tokenId alone and sends it without waiting for mining.
        /// </summary>
        public Task<string> CloseBiddingRequestAsync(BigInteger tokenId)
        {
            var closeBiddingFunction = new CloseBiddingFunction();
                closeBiddingFunction.TokenId = tokenId;
            
             return ContractHandler.SendRequestAsync(closeBiddingFunction);
        }

        public Task<TransactionReceipt> CloseBiddingRequestAndWaitForReceiptAsync(BigInteger tokenId, CancellationTokenSource cancellationToken = null)
        {
            var closeBiddingFunction = new CloseBiddingFunction();
                closeBiddingFunction.TokenId = tokenId;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(closeBiddingFunction, cancellationToken);
        }

        /// <summary>
        /// The message-object form of listing a token for auction; caller-set gas, sender or value
        /// on the message are used as given.
        /// </summary>
        public Task<string> Enlist_token_for_auctionRequestAsync(Enlist_token_for_auctionFunction enlist_token_for_auctionFunction)
        {
             return ContractHandler.SendRequestAsync(enlist_token_for_auctionFunction);
        }

        public Task<TransactionReceipt> Enlist_token_for_auctionRequestAndWaitForReceiptAsync(Enlist_token_for_auctionFunction enlist_token_for_auctionFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(enlist_token_for_auctionFunction, cancellationToken);
        }

        /// <summary>
        /// tokenId, token_reserve_price and auction_type are encoded in that order as the
        /// function's arguments. auction_type is a plain integer here, so any meaning attached to
        /// its values is defined by the contract.
        /// </summary>
        public Task<string> Enlist_token_for_auctionRequestAsync(BigInteger tokenId, BigInteger token_reserve_price, BigInteger auction_type)
        {
            var enlist_token_for_auctionFunction = new Enlist_token_for_auctionFunction();
                enlist_token_for_auctionFunction.TokenId = tokenId;
                enlist_token_for_auctionFunction.Token_reserve_price = token_reserve_price;
                enlist_token_for_auctionFunction.Auction_type = auction_type;
            
             return ContractHandler.SendRequestAsync(enlist_token_for_auctionFunction);
        }

        /// <summary>
        /// Waiting form of the same listing; a query for this token issued after it returns sees
        /// the mined state.
        /// </summary>
        public Task<TransactionReceipt> Enlist_token_for_auctionRequestAndWaitForReceiptAsync(BigInteger tokenId, BigInteger token_reserve_price, BigInteger auction_type, CancellationTokenSource cancellationToken = null)
        {
            var enlist_token_for_auctionFunction = new Enlist_token_for_auctionFunction();
                enlist_token_for_auctionFunction.TokenId = tokenId;
                enlist_token_for_auctionFunction.Token_reserve_price = token_reserve_price;
                enlist_token_for_auctionFunction.Auction_type = auction_type;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(enlist_token_for_auctionFunction, cancellationToken);
        }

        /// <summary>
        /// Returns several values, so the result is decoded into GetBidStatus_for_tokenOutputDTO.
        /// </summary>
        public Task<GetBidStatus_for_tokenOutputDTO> GetBidStatus_for_tokenQueryAsync(GetBidStatus_for_tokenFunction getBidStatus_for_tokenFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryDeserializingToObjectAsync<GetBidStatus_for_tokenFunction, GetBidStatus_for_tokenOutputDTO>(getBidStatus_for_tokenFunction, blockParameter);
        }

        /// <summary>
        /// Wraps tokenId into the message as its only input and runs the same call.
        /// </summary>
        public Task<GetBidStatus_for_tokenOutputDTO> GetBidStatus_for_tokenQueryAsync(BigInteger tokenId, BlockParameter blockParameter = null)
        {
            var getBidStatus_for_tokenFunction = new GetBidStatus_for_tokenFunction();
                getBidStatus_for_tokenFunction.TokenId = tokenId;
            
            return ContractHandler.QueryDeserializingToObjectAsync<GetBidStatus_for_tokenFunction, GetBidStatus_for_tokenOutputDTO>(getBidStatus_for_tokenFunction, blockParameter);
        }

        /// <summary>
        /// A separate contract function from GetBidStatus_for_token, with its own output DTO,
        /// although both take just a token id.
        /// </summary>
        public Task<GetBidStatus_for_token_ownershipOutputDTO> GetBidStatus_for_token_ownershipQueryAsync(GetBidStatus_for_token_ownershipFunction getBidStatus_for_token_ownershipFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryDeserializingToObjectAsync<GetBidStatus_for_token_ownershipFunction, GetBidStatus_for_token_ownershipOutputDTO>(getBidStatus_for_token_ownershipFunction, blockParameter);
        }

        public Task<GetBidStatus_for_token_ownershipOutputDTO> GetBidStatus_for_token_ownershipQueryAsync(BigInteger tokenId, BlockParameter blockParameter = null)
        {
            var getBidStatus_for_token_ownershipFunction = new GetBidStatus_for_token_ownershipFunction();
                getBidStatus_for_token_ownershipFunction.TokenId = tokenId;
            
            return ContractHandler.QueryDeserializingToObjectAsync<GetBidStatus_for_token_ownershipFunction, GetBidStatus_for_token_ownershipOutputDTO>(getBidStatus_for_token_ownershipFunction, blockParameter);
        }

        /// <summary>
        /// The function has one return value, so plain QueryAsync with string as the result type is
        /// enough here and no output DTO is needed.
        /// </summary>
        public Task<string> Get_Bid_winnerQueryAsync(Get_Bid_winnerFunction get_Bid_winnerFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Get_Bid_winnerFunction, string>(get_Bid_winnerFunction, blockParameter);
        }

        /// <summary>
        /// Passes tokenid as the only input; the string result comes from whatever the contract
        /// returns for that token at the chosen block.
        /// </summary>
        public Task<string> Get_Bid_winnerQueryAsync(BigInteger tokenid, BlockParameter blockParameter = null)
        {
            var get_Bid_winnerFunction = new Get_Bid_winnerFunction();
                get_Bid_winnerFunction.Tokenid = tokenid;
            
            return ContractHandler.QueryAsync<Get_Bid_winnerFunction, string>(get_Bid_winnerFunction, blockParameter);
        }

        /// <summary>
        /// Despite its name, this is sent as a transaction rather than a query. It needs a signing
        /// account and gas, and it yields a hash or receipt rather than any returned data.
        /// </summary>
        public Task<string> Get_your_bidded_cardRequestAsync(Get_your_bidded_cardFunction get_your_bidded_cardFunction)
        {
             return ContractHandler.SendRequestAsync(get_your_bidded_cardFunction);
        }

        public Task<TransactionReceipt> Get_your_bidded_cardRequestAndWaitForReceiptAsync(Get_your_bidded_cardFunction get_your_bidded_cardFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(get_your_bidded_cardFunction, cancellationToken);
        }

        /// <summary>
        /// tokenId and ipfs_contract are encoded in that order, the same argument shape as
        /// Buy_CardRequestAsync.
        /// </summary>
        public Task<string> Get_your_bidded_cardRequestAsync(BigInteger tokenId, string ipfs_contract)
        {
            var get_your_bidded_cardFunction = new Get_your_bidded_cardFunction();
                get_your_bidded_cardFunction.TokenId = tokenId;
                get_your_bidded_cardFunction.Ipfs_contract = ipfs_contract;
            
             return ContractHandler.SendRequestAsync(get_your_bidded_cardFunction);
        }

        public Task<TransactionReceipt> Get_your_bidded_cardRequestAndWaitForReceiptAsync(BigInteger tokenId, string ipfs_contract, CancellationTokenSource cancellationToken = null)
        {
            var get_your_bidded_cardFunction = new Get_your_bidded_cardFunction();
                get_your_bidded_cardFunction.TokenId = tokenId;
                get_your_bidded_cardFunction.Ipfs_contract = ipfs_contract;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(get_your_bidded_cardFunction, cancellationToken);
        }

        /// <summary>
        /// Reads a single string-typed value with no arguments, using the same query rules as
        /// Available_token_countQueryAsync.
        /// </summary>
        public Task<string> NftQueryAsync(NftFunction nftFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<NftFunction, string>(nftFunction, blockParameter);
        }

        
        /// <summary>
        /// Passes null because the function takes no input.
        /// </summary>
        public Task<string> NftQueryAsync(BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<NftFunction, string>(null, blockParameter);
        }

        /// <summary>
        /// Reads one string-typed value from the contract at the chosen block; a read at an earlier
        /// block can differ from the latest one.
        /// </summary>
        public Task<string> Owner_addressQueryAsync(Owner_addressFunction owner_addressFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Owner_addressFunction, string>(owner_addressFunction, blockParameter);
        }

        
        public Task<string> Owner_addressQueryAsync(BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Owner_addressFunction, string>(null, blockParameter);
        }

        /// <summary>
        /// Revokes through a transaction; any settings on the message object, such as gas or
        /// sender, are used as given.
        /// </summary>
        public Task<string> RevokeCardRequestAsync(RevokeCardFunction revokeCardFunction)
        {
             return ContractHandler.SendRequestAsync(revokeCardFunction);
        }

        public Task<TransactionReceipt> RevokeCardRequestAndWaitForReceiptAsync(RevokeCardFunction revokeCardFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(revokeCardFunction, cancellationToken);
        }

        /// <summary>
        /// Sets only the token id; everything else on the message keeps its default.
        /// </summary>
        public Task<string> RevokeCardRequestAsync(BigInteger tokenid_)
        {
            var revokeCardFunction = new RevokeCardFunction();
                revokeCardFunction.Tokenid_ = tokenid_;
            
             return ContractHandler.SendRequestAsync(revokeCardFunction);
        }

        public Task<TransactionReceipt> RevokeCardRequestAndWaitForReceiptAsync(BigInteger tokenid_, CancellationTokenSource cancellationToken = null)
        {
            var revokeCardFunction = new RevokeCardFunction();
                revokeCardFunction.Tokenid_ = tokenid_;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(revokeCardFunction, cancellationToken);
        }

        /// <summary>
        /// A different contract function from RevokeCard, although both take only a token id, so a
        /// caller must choose the one that matches how the token was listed in the contract.
        /// </summary>
        public Task<string> RevokeCard_AuctionRequestAsync(RevokeCard_AuctionFunction revokeCard_AuctionFunction)
        {
             return ContractHandler.SendRequestAsync(revokeCard_AuctionFunction);
        }

        public Task<TransactionReceipt> RevokeCard_AuctionRequestAndWaitForReceiptAsync(RevokeCard_AuctionFunction revokeCard_AuctionFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(revokeCard_AuctionFunction, cancellationToken);
        }

        public Task<string> RevokeCard_AuctionRequestAsync(BigInteger tokenid_)
        {
            var revokeCard_AuctionFunction = new RevokeCard_AuctionFunction();
                revokeCard_AuctionFunction.Tokenid_ = tokenid_;
            
             return ContractHandler.SendRequestAsync(revokeCard_AuctionFunction);
        }

        public Task<TransactionReceipt> RevokeCard_AuctionRequestAndWaitForReceiptAsync(BigInteger tokenid_, CancellationTokenSource cancellationToken = null)
        {
            var revokeCard_AuctionFunction = new RevokeCard_AuctionFunction();
                revokeCard_AuctionFunction.Tokenid_ = tokenid_;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(revokeCard_AuctionFunction, cancellationToken);
        }

        /// <summary>
        /// The message-object form of selling a card; fill in the message fields before the call.
        /// </summary>
        public Task<string> Sell_CardRequestAsync(Sell_CardFunction sell_CardFunction)
        {
             return ContractHandler.SendRequestAsync(sell_CardFunction);
        }

        public Task<TransactionReceipt> Sell_CardRequestAndWaitForReceiptAsync(Sell_CardFunction sell_CardFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(sell_CardFunction, cancellationToken);
        }

        /// <summary>
        /// tokenid_, amount and selling_type are encoded in that order. amount is a function
        /// argument, not Ether attached to the transaction, which stays zero here.
        /// </summary>
        public Task<string> Sell_CardRequestAsync(BigInteger tokenid_, BigInteger amount, BigInteger selling_type)
        {
            var sell_CardFunction = new Sell_CardFunction();
                sell_CardFunction.Tokenid_ = tokenid_;
                sell_CardFunction.Amount = amount;
                sell_CardFunction.Selling_type = selling_type;
            
             return ContractHandler.SendRequestAsync(sell_CardFunction);
        }

        public Task<TransactionReceipt> Sell_CardRequestAndWaitForReceiptAsync(BigInteger tokenid_, BigInteger amount, BigInteger selling_type, CancellationTokenSource cancellationToken = null)
        {
            var sell_CardFunction = new Sell_CardFunction();
                sell_CardFunction.Tokenid_ = tokenid_;
                sell_CardFunction.Amount = amount;
                sell_CardFunction.Selling_type = selling_type;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(sell_CardFunction, cancellationToken);
        }

        /// <summary>
        /// The send-only form returns before mining, so a query issued right after it may still see
        /// the previous state. Use the waiting form when a read must reflect the change.
        /// </summary>
        public Task<string> SetNftAddressRequestAsync(SetNftAddressFunction setNftAddressFunction)
        {
             return ContractHandler.SendRequestAsync(setNftAddressFunction);
        }

        public Task<TransactionReceipt> SetNftAddressRequestAndWaitForReceiptAsync(SetNftAddressFunction setNftAddressFunction, CancellationTokenSource cancellationToken = null)
        {
             return ContractHandler.SendRequestAndWaitForReceiptAsync(setNftAddressFunction, cancellationToken);
        }

        /// <summary>
        /// The address string is set as the message's only field and encoded as the function's
        /// address argument.
        /// </summary>
        public Task<string> SetNftAddressRequestAsync(string address)
        {
            var setNftAddressFunction = new SetNftAddressFunction();
                setNftAddressFunction.Address = address;
            
             return ContractHandler.SendRequestAsync(setNftAddressFunction);
        }

        public Task<TransactionReceipt> SetNftAddressRequestAndWaitForReceiptAsync(string address, CancellationTokenSource cancellationToken = null)
        {
            var setNftAddressFunction = new SetNftAddressFunction();
                setNftAddressFunction.Address = address;
            
             return ContractHandler.SendRequestAndWaitForReceiptAsync(setNftAddressFunction, cancellationToken);
        }

        /// <summary>
        /// Returns the whole decoded array as a List&lt;string&gt; in one call, at the block chosen
        /// by blockParameter.
        /// </summary>
        public Task<List<string>> Show_Available_Token_For_SellingQueryAsync(Show_Available_Token_For_SellingFunction show_Available_Token_For_SellingFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Show_Available_Token_For_SellingFunction, List<string>>(show_Available_Token_For_SellingFunction, blockParameter);
        }

        
        /// <summary>
        /// Passes null because the function takes no input.
        /// </summary>
        public Task<List<string>> Show_Available_Token_For_SellingQueryAsync(BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Show_Available_Token_For_SellingFunction, List<string>>(null, blockParameter);
        }

        /// <summary>
        /// A separate contract function from Show_Available_Token_For_Selling, with the same return
        /// type and no arguments.
        /// </summary>
        public Task<List<string>> Show_Available_Token_For_Selling_OwnerShip_onlyQueryAsync(Show_Available_Token_For_Selling_OwnerShip_onlyFunction show_Available_Token_For_Selling_OwnerShip_onlyFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Show_Available_Token_For_Selling_OwnerShip_onlyFunction, List<string>>(show_Available_Token_For_Selling_OwnerShip_onlyFunction, blockParameter);
        }

        
        public Task<List<string>> Show_Available_Token_For_Selling_OwnerShip_onlyQueryAsync(BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryAsync<Show_Available_Token_For_Selling_OwnerShip_onlyFunction, List<string>>(null, blockParameter);
        }

        /// <summary>
        /// Decodes the function's several return values into one Token_detailsOutputDTO.
        /// </summary>
        public Task<Token_detailsOutputDTO> Token_detailsQueryAsync(Token_detailsFunction token_detailsFunction, BlockParameter blockParameter = null)
        {
            return ContractHandler.QueryDeserializingToObjectAsync<Token_detailsFunction, Token_detailsOutputDTO>(token_detailsFunction, blockParameter);
        }

        /// <summary>
        /// Copies returnValue1 into the message as its only input, then decodes the result the same
        /// way as the overload above.
        /// </summary>
        public Task<Token_detailsOutputDTO> Token_detailsQueryAsync(BigInteger returnValue1, BlockParameter blockParameter = null)
        {
            var token_detailsFunction = new Token_detailsFunction();
                token_detailsFunction.ReturnValue1 = returnValue1;
            
            return ContractHandler.QueryDeserializingToObjectAsync<Token_detailsFunction, Token_detailsOutputDTO>(token_detailsFunction, blockParameter);
        }
    }
}
