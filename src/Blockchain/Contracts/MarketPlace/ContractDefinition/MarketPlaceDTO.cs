/*
 * Typed messages that the Nethereum library turns into Ethereum ABI calls for a marketplace
 * contract, plus the classes that receive decoded results. Each contract function gets a base
 * class. Its Function attribute supplies the Solidity name and return type, and its Parameter
 * attributes give each argument's ABI type and position; an empty partial subclass sits on top so
 * members can be added elsewhere. A caller fills the properties and hands the message to a
 * contract handler as a transaction or a query; functions with several results are read back
 * through the matching OutputDTO, whose fields are decoded by position. Apart from the static
 * bytecode field, no class here holds shared state.
 */
using System.Collections.Generic;
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;
using Nethereum.Web3;
using Nethereum.RPC.Eth.DTOs;
using Nethereum.Contracts.CQS;
using Nethereum.Contracts.ContractHandlers;
using Nethereum.Contracts;

namespace Blockchain.Contracts.MarketPlace.ContractDefinition
{


    public partial class MarketPlaceDeployment : MarketPlaceDeploymentBase { }

    /// <summary>
    /// No Parameter properties are declared, so a deployment built from this message encodes no
    /// constructor arguments after the bytecode.
    /// </summary>
    public class MarketPlaceDeploymentBase : ContractDeploymentMessage
    {
        /// <summary>
        /// The contract's bytecode is not known here: a blank placeholder.
        /// </summary>
        public static string BYTECODE = "";
        /// <summary>
        /// BYTECODE is read when each instance is constructed, so assigning the static field later
        /// only affects messages created after that assignment.
        /// </summary>
        public MarketPlaceDeploymentBase() : base(BYTECODE) { }
    }

    public partial class Available_token_countFunction : Available_token_countFunctionBase { }

    /// <summary>
    /// The second attribute argument is the single return type, so this function can be queried
    /// straight into a BigInteger. Available_token_countOutputDTO further down describes the same
    /// one-value result for callers that prefer an object.
    /// </summary>
    [Function("available_token_count", "uint256")]
    public class Available_token_countFunctionBase : FunctionMessage
    {

    }

    public partial class BidOnTokenFunction : BidOnTokenFunctionBase { }

    /// <summary>
    /// No return type is declared, so there is nothing to decode and the message is useful as a
    /// transaction. The selector comes from the name plus the ordered types (uint256, uint256,
    /// uint256), so changing any type string or their order targets a different contract function.
    /// </summary>
    [Function("bidOnToken")]
    public class BidOnTokenFunctionBase : FunctionMessage
    {
        /// <summary>
        /// The order number sets the ABI encoding position. The C# property name plays no part in
        /// encoding, so renaming a property is harmless, while renumbering reorders the arguments
        /// on the wire.
        /// </summary>
        [Parameter("uint256", "token_id", 1)]
        public virtual BigInteger Token_id { get; set; }
        /// <summary>
        /// Amount is an ordinary uint256 argument, separate from any ether value attached through
        /// the AmountToSend property inherited from FunctionMessage.
        /// </summary>
        [Parameter("uint256", "amount", 2)]
        public virtual BigInteger Amount { get; set; }
        [Parameter("uint256", "auction_type", 3)]
        public virtual BigInteger Auction_type { get; set; }
    }

    public partial class BidderDetailsFunction : BidderDetailsFunctionBase { }

    /// <summary>
    /// typeof names a multi-value output, so the call's return data is decoded into
    /// BidderDetailsOutputDTO field by field, in attribute order.
    /// </summary>
    [Function("bidderDetails", typeof(BidderDetailsOutputDTO))]
    public class BidderDetailsFunctionBase : FunctionMessage
    {
        /// <summary>
        /// The empty ABI name and the ReturnValue1 property name mark an unnamed contract
        /// parameter; only its uint256 type and position matter for encoding.
        /// </summary>
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }

    public partial class BuyCardFromAdminFunction : BuyCardFromAdminFunctionBase { }

    [Function("buyCardFromAdmin")]
    public class BuyCardFromAdminFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "token_type", 1)]
        public virtual BigInteger Token_type { get; set; }
    }

    public partial class Buy_CardFunction : Buy_CardFunctionBase { }

    [Function("buy_Card")]
    public class Buy_CardFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenid_", 1)]
        public virtual BigInteger Tokenid_ { get; set; }
        /// <summary>
        /// A string is an ABI dynamic type. The head holds only an offset, and the length and bytes
        /// follow after the fixed uint256 slot, even though this argument is declared second.
        /// </summary>
        [Parameter("string", "ipfs_contract", 2)]
        public virtual string Ipfs_contract { get; set; }
    }

    public partial class ChangeGalreRelCommisionFunction : ChangeGalreRelCommisionFunctionBase { }

    [Function("changeGalreRelCommision")]
    public class ChangeGalreRelCommisionFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "new_commision", 1)]
        public virtual BigInteger New_commision { get; set; }
    }

    public partial class CloseBiddingFunction : CloseBiddingFunctionBase { }

    [Function("closeBidding")]
    public class CloseBiddingFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenId", 1)]
        public virtual BigInteger TokenId { get; set; }
    }

    public partial class Enlist_token_for_auctionFunction : Enlist_token_for_auctionFunctionBase { }

    /// <summary>
    /// The selector is computed from the name plus the type list, so it matches the contract only
    /// while these three uint256 types match the contract's declaration exactly.
    /// </summary>
    [Function("enlist_token_for_auction")]
    public class Enlist_token_for_auctionFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenId", 1)]
        public virtual BigInteger TokenId { get; set; }
        [Parameter("uint256", "token_reserve_price", 2)]
        public virtual BigInteger Token_reserve_price { get; set; }
        [Parameter("uint256", "auction_type", 3)]
        public virtual BigInteger Auction_type { get; set; }
    }

    public partial class GetBidStatus_for_tokenFunction : GetBidStatus_for_tokenFunctionBase { }

    /// <summary>
    /// This function and the ownership variant below take the same single argument and decode into
    /// separate DTO classes of identical shape: bool, address, uint256.
    /// </summary>
    [Function("getBidStatus_for_token", typeof(GetBidStatus_for_tokenOutputDTO))]
    public class GetBidStatus_for_tokenFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenId", 1)]
        public virtual BigInteger TokenId { get; set; }
    }

    public partial class GetBidStatus_for_token_ownershipFunction : GetBidStatus_for_token_ownershipFunctionBase { }

    [Function("getBidStatus_for_token_ownership", typeof(GetBidStatus_for_token_ownershipOutputDTO))]
    public class GetBidStatus_for_token_ownershipFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenId", 1)]
        public virtual BigInteger TokenId { get; set; }
    }

    public partial class Get_Bid_winnerFunction : Get_Bid_winnerFunctionBase { }
    [Function("get_Bid_winner", "address")]
    public partial class Get_Bid_winnerFunctionBase : FunctionMessage
    {
        /// <summary>
        /// Besides the "address" return type for a direct string query, Get_Bid_winnerOutputDTO
        /// holds the same single address for object-based decoding.
        /// </summary>
        [Parameter("uint256", "tokenid", 1)]
        public virtual BigInteger Tokenid { get; set; }
    }

    public partial class Get_your_bidded_cardFunction : Get_your_bidded_cardFunctionBase {}

    [Function("get_your_bidded_card")]
    public partial class Get_your_bidded_cardFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenId", 1)]
        public virtual BigInteger TokenId { get; set; }
        [Parameter("string", "ipfs_contract", 2)]
        public virtual string Ipfs_contract { get; set; }
    }

    public partial class NftFunction : NftFunctionBase {}

    [Function("nft", "address")]
    public partial class NftFunctionBase : FunctionMessage
    {

    }

    public partial class Owner_addressFunction : Owner_addressFunctionBase {}

    [Function("owner_address", "address")]
    public partial class Owner_addressFunctionBase : FunctionMessage
    {

    }

    public partial class RevokeCardFunction : RevokeCardFunctionBase {}

    [Function("revokeCard")]
    public partial class RevokeCardFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenid_", 1)]
        public virtual BigInteger Tokenid_ { get; set; }
    }

    public partial class RevokeCard_AuctionFunction : RevokeCard_AuctionFunctionBase {}

    [Function("revokeCard_Auction")]
    public partial class RevokeCard_AuctionFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenid_", 1)]
        public virtual BigInteger Tokenid_ { get; set; }
    }

    public partial class Sell_CardFunction : Sell_CardFunctionBase {}

    [Function("sell_Card")]
    public partial class Sell_CardFunctionBase : FunctionMessage
    {
        [Parameter("uint256", "tokenid_", 1)]
        public virtual BigInteger Tokenid_ { get; set; }
        [Parameter("uint256", "amount", 2)]
        public virtual BigInteger Amount { get; set; }
        [Parameter("uint256", "selling_type", 3)]
        public virtual BigInteger Selling_type { get; set; }
    }

    public partial class SetNftAddressFunction : SetNftAddressFunctionBase {}

    [Function("setNftAddress")]
    public partial class SetNftAddressFunctionBase : FunctionMessage
    {
        /// <summary>
        /// Addresses travel as hex strings and are padded to one 32-byte word when encoded. The
        /// property name differs from the ABI name _address, which is allowed because encoding uses
        /// only the attribute's type and order.
        /// </summary>
        [Parameter("address", "_address", 1)]
        public virtual string Address { get; set; }
    }

    public partial class Show_Available_Token_For_SellingFunction : Show_Available_Token_For_SellingFunctionBase {}

    [Function("show_Available_Token_For_Selling", "string[]")]
    public partial class Show_Available_Token_For_SellingFunctionBase : FunctionMessage
    {

    }

    public partial class Show_Available_Token_For_Selling_OwnerShip_onlyFunction : Show_Available_Token_For_Selling_OwnerShip_onlyFunctionBase {}

    [Function("show_Available_Token_For_Selling_OwnerShip_only", "string[]")]
    public partial class Show_Available_Token_For_Selling_OwnerShip_onlyFunctionBase : FunctionMessage
    {

    }

    public partial class Token_detailsFunction : Token_detailsFunctionBase {}

    [Function("token_details", typeof(Token_detailsOutputDTO))]
    public partial class Token_detailsFunctionBase : FunctionMessage
    {
        /// <summary>
        /// Token details are looked up by one unnamed uint256 key, and the decoded result arrives
        /// in Token_detailsOutputDTO.
        /// </summary>
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }

    public partial class Available_token_countOutputDTO : Available_token_countOutputDTOBase { }

    [FunctionOutput]
    public partial class Available_token_countOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// Output fields are matched to return values by order number, so a DTO with one uint256 at
        /// position 1 fits a function returning exactly that value.
        /// </summary>
        [Parameter("uint256", "", 1)]
        public virtual BigInteger ReturnValue1 { get; set; }
    }

    public partial class BidderDetailsOutputDTO : BidderDetailsOutputDTOBase { }

    [FunctionOutput]
    public partial class BidderDetailsOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// Seven fields are decoded in order, and each bool, address and uint256 fills one 32-byte
        /// word, making the result seven words. A mismatch in count or order shifts every later
        /// field.
        /// </summary>
        [Parameter("bool", "is_available", 1)]
        public virtual bool Is_available { get; set; }
        [Parameter("address", "owner", 2)]
        public virtual string Owner { get; set; }
        [Parameter("uint256", "max_bid", 3)]
        public virtual BigInteger Max_bid { get; set; }
        [Parameter("uint256", "reserve_price", 4)]
        public virtual BigInteger Reserve_price { get; set; }
        [Parameter("address", "bid_winner", 5)]
        public virtual string Bid_winner { get; set; }
        [Parameter("bool", "bid_close", 6)]
        public virtual bool Bid_close { get; set; }
        [Parameter("bool", "ownershipOnly", 7)]
        public virtual bool OwnershipOnly { get; set; }
    }

    public partial class GetBidStatus_for_tokenOutputDTO : GetBidStatus_for_tokenOutputDTOBase { }

    [FunctionOutput]
    public partial class GetBidStatus_for_tokenOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// Unnamed outputs get the positional names ReturnValue1 to ReturnValue3. Their meaning is
        /// fixed only by the contract, not by anything in this class.
        /// </summary>
        [Parameter("bool", "", 1)]
        public virtual bool ReturnValue1 { get; set; }
        [Parameter("address", "", 2)]
        public virtual string ReturnValue2 { get; set; }
        [Parameter("uint256", "", 3)]
        public virtual BigInteger ReturnValue3 { get; set; }
    }

    public partial class GetBidStatus_for_token_ownershipOutputDTO : GetBidStatus_for_token_ownershipOutputDTOBase { }

    [FunctionOutput]
    public partial class GetBidStatus_for_token_ownershipOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("bool", "", 1)]
        public virtual bool ReturnValue1 { get; set; }
        [Parameter("address", "", 2)]
        public virtual string ReturnValue2 { get; set; }
        [Parameter("uint256", "", 3)]
        public virtual BigInteger ReturnValue3 { get; set; }
    }

    public partial class Get_Bid_winnerOutputDTO : Get_Bid_winnerOutputDTOBase { }

    [FunctionOutput]
    public partial class Get_Bid_winnerOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("address", "", 1)]
        public virtual string ReturnValue1 { get; set; }
    }

    public partial class NftOutputDTO : NftOutputDTOBase { }

    [FunctionOutput]
    public partial class NftOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// Single-address result, decoded from one 32-byte word into a hex string, for object-based
        /// queries of the nft getter.
        /// </summary>
        [Parameter("address", "", 1)]
        public virtual string ReturnValue1 { get; set; }
    }

    public partial class Owner_addressOutputDTO : Owner_addressOutputDTOBase { }

    [FunctionOutput]
    public partial class Owner_addressOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// Same single-address shape as NftOutputDTOBase, bound here by name to the owner_address
        /// getter.
        /// </summary>
        [Parameter("address", "", 1)]
        public virtual string ReturnValue1 { get; set; }
    }

    public partial class Show_Available_Token_For_SellingOutputDTO : Show_Available_Token_For_SellingOutputDTOBase { }

    [FunctionOutput]
    public partial class Show_Available_Token_For_SellingOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// A string[] return is a dynamic type and decodes into a List&lt;string&gt;. The attribute
        /// name "available" mirrors the named output in the contract's ABI.
        /// </summary>
        [Parameter("string[]", "available", 1)]
        public virtual List<string> Available { get; set; }
    }

    public partial class Show_Available_Token_For_Selling_OwnerShip_onlyOutputDTO : Show_Available_Token_For_Selling_OwnerShip_onlyOutputDTOBase { }

    [FunctionOutput]
    public partial class Show_Available_Token_For_Selling_OwnerShip_onlyOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("string[]", "available", 1)]
        public virtual List<string> Available { get; set; }
    }

    public partial class Token_detailsOutputDTO : Token_detailsOutputDTOBase { }

    [FunctionOutput]
    public partial class Token_detailsOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// Five fields are decoded by position. The two addresses arrive as hex strings, and each
        /// bool and uint256 occupies one ABI word, so the result spans five 32-byte words.
        /// </summary>
        [Parameter("bool", "is_available", 1)]
        public virtual bool Is_available { get; set; }
        [Parameter("address", "buyer", 2)]
        public virtual string Buyer { get; set; }
        [Parameter("address", "seller", 3)]
        public virtual string Seller { get; set; }
        [Parameter("uint256", "price", 4)]
        public virtual BigInteger Price { get; set; }
        /// <summary>
        /// OwnershipOnly appears both here and in BidderDetailsOutputDTOBase; each copy is decoded
        /// from its own function's return data at its own position, fifth here and seventh there.
        /// </summary>
        [Parameter("bool", "ownershipOnly", 5)]
        public virtual bool OwnershipOnly { get; set; }
    }
}
