/*
 * Runs one match scene: it builds both players, card grids, stars and names from the current
 * match, and it keeps a countdown clock against server time. A player drop reaches onMoveMade
 * through GamePlayer.place and is sent as a "move" socket event. Opponent moves arrive through
 * setCurrentMove and are animated on the opponent grid. When both sides have placed, EndRound
 * refreshes the match, reveals the opponent card, shows the result, then burns the played cards
 * and either loads the Result scene or starts the next round. Round timing comes from the match's
 * last move time plus roundLength plus a five second buffer.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP;
using BestHTTP.SocketIO;
using TMPro;

using static RSBE;
using Roshambo.Networking;
using static Roshambo.Networking.ServerManager;

namespace Roshambo.Scripts.Gameplay
{
    /// <summary>
    ///   Handles players and rounds, sets up match, responds to events
    /// </summary>
    public class GameplayManager : MonoBehaviour
    {

        public static GameplayManager instance;

        [SerializeField]
        CardGrid playerGrid;
        [SerializeField]
        CardGrid opponentGrid;
        [SerializeField]
        GameObject playerPlace;
        [SerializeField]
        GameObject opponentPlace;
        [SerializeField]
        StarArc playerStarArc;
        [SerializeField]
        StarArc opponentStarArc;

        Card playerCard = null;
        Card opponentCard = null;
        [SerializeField]
        Counter counter;
        [SerializeField]
        TextMeshProUGUI countdownClock = null;
        Coroutine countdown = null;
        [SerializeField]
        GameMessage gameMessage;
        [SerializeField]
        AIOpponent AI;

        [SerializeField]
        TextMeshProUGUI PlayerName = null;
        [SerializeField]
        TextMeshProUGUI OpponentName = null;

        [SerializeField]
        TextMeshProUGUI RoundText = null;


        public GamePlayer player { get; private set; }     //referression to clientside player
        public GamePlayer opponent { get; private set; }

        DateTime startTime; // UTC Time of "Move Is Made" after "Round Is Ready"
        DateTime endTime;  // startTime + roundLength
        const int BUFFER_TIME = 5; // Seconds added to net time for network latency
        public double remainingTime
        {
            get
            {
                // Negative once the round deadline has passed.
                return (endTime - ServerTime()).TotalSeconds;
            }
        }
        public double startInSeconds
        {
            get
            {
                // Equals roundLength + BUFFER_TIME, for example 60 + 5 = 65.
                return (endTime - startTime).TotalSeconds;
            }
        }
        public MatchData match { get; private set; }
        RSBE.MATCH_STATUS status;
        bool waitingForMatchUpdate;

        void Awake()
        {
            instance = this;
            //summon player data from Static
            //summon opponent data
            Static.mainBg.SetActive(false);
            DebugPanel.Watch("CurrentMatch", Static.currentMatch);
            // Runs in Awake so the players and grids exist before Start moves the status to
            // ACTIVE.
            SetUpMatch(Static.currentMatch);
            
        }

        void OnDestroy()
        {
            instance = null;
        }

        void Start()
        {
            EnterMatch();
            Static.currentMatch.RoundsTest();
        }

        void Update()
        {

        }

        public void SetUpMatch(MatchData match)
        {
            this.match = match;

            // The grids are published to Static before any move can arrive, because onMoveMade
            // reads Static.opponentGrid.
            Static.playerGrid = playerGrid;
            Static.opponentGrid = opponentGrid;

            updateRoundText();

            SetRoundTimes();
            if (remainingTime <= 0)
            {
                Debug.LogWarning("This round should have ended by now");
            }

            //Temporary, but should be like this since the user should join the game only having loaded player
            player = new GamePlayer(Static.playerData, SIDE.PLAYER);
            opponent = new GamePlayer(new PlayerData(match.GetOpponentName()), SIDE.OPPONENT);

            player.gm = opponent.gm = this;

            player.data.number = match.clientRole;
            // Role 1 gives the opponent 2, and any other role gives the opponent 1.
            opponent.data.number = match.clientRole == 1 ? 2 : 1;
            // Must run before playerGrid.loadCards so the grid loads the selection chosen for this
            // match.
            setUpCardSelection();


            //Temporary opponent loading
            LoadOpponent();
            playerGrid.loadCards();
            opponentGrid.loadCards();

            SetStars();

            PlayerName.text = player.data.username;
            OpponentName.text = opponent.data.username;

            Static.mouseCanDrag = true;
            GetRoundUpdate();
            status = RSBE.MATCH_STATUS.SETUP;
            countdown = StartCoroutine(CountdownClockRoutine());
        }

        void EnterMatch()
        {
            status = RSBE.MATCH_STATUS.ACTIVE;
        }

        void setUpCardSelection()
        {
            Debug.Log("Set up selection for " + match.id);
            // Rejoining the same match reuses the selection saved under its id.
            if (Static.playerData.CardSelectionsByMatchID.ContainsKey(match.id))
            {
                Debug.Log("Match selection found for " + match.id);
                playerGrid.cardSelection = Static.playerData.CardSelectionsByMatchID[match.id];
            }
            else
            {
                // Otherwise the pending selection is consumed, stored under this match id, and
                // replaced with a fresh one for the next match.
                playerGrid.cardSelection = Static.playerData.CardSelectionsByMatchID[match.id] = Static.playerData.nextCardSelection;
                Static.playerData.nextCardSelection = new CardSelection();
            }
        }

        public void GetMatchUpdate()
        {
            // endRoundRoutine polls this flag each frame until the callback clears it.
            waitingForMatchUpdate = true;
            StartCoroutine(ServerManager.GetMatchData(match.id, (match) =>
            {
                waitingForMatchUpdate = false;
                // The fresh match replaces both the local and the static copy, and the round times
                // are recomputed in the same way as SetRoundTimes.
                this.match = Static.currentMatch = match;
                SetStars();
                updateRoundText();

                startTime = match.LastMoveTime();
                endTime = startTime.AddSeconds(match.roundLength + BUFFER_TIME);
            }));
        }

        void SetStars()
        {
            playerStarArc.SetStarCount(match.getStars(SIDE.PLAYER));
            opponentStarArc.SetStarCount(match.getStars(SIDE.OPPONENT));
        }

        void GetRoundUpdate()
        {
            Debug.Log("Client Player Number: " + player.data.number);
            var data = new Dictionary<string, object>
            {
                {"jwt_token", Static.sessionToken },
                {"gameid", Static.currentMatch.id }
            };
            // Asks the server over the socket for the details of the current round.
            ServerManager.socket.Emit("roundetails", data);
        }

        void SetRoundTimes()
        {
            startTime = match.LastMoveTime();
            endTime = startTime.AddSeconds(match.roundLength + BUFFER_TIME);
        }

        void updateRoundText()
        {
            RoundText.text = Lang.Say("round").ToUpper() + " " + match.currentRound;
        }



        void LoadOpponent()
        {
            opponent.data.nextCardSelection = opponentGrid.cardSelection = CardSelection.Placeholder;

        }

        IEnumerator CountdownClockRoutine()
        {
            // Refreshes the clock five times a second; the loop stops once EndRound sets the match
            // to BETWEEN_ROUNDS.
            while (match.status == RSBE.MATCH_STATUS.ACTIVE)
            {
                printCountdownClock();
                yield return new WaitForSeconds(0.2f);
            }
            yield return null;
        }

        int printCountdownClock()
        {
            // Truncates to whole seconds; for example, 42.9 becomes 42.
            int totalSeconds = (int)remainingTime;
            TimeSpan timeSpan;
            if (totalSeconds < 0)
            {
                timeSpan = TimeSpan.Zero;

            }
            else
            {
                TimeSpan remainingRoundTime = TimeSpan.FromSeconds(totalSeconds);
                TimeSpan maxRoundTime = TimeSpan.FromSeconds(match.roundLength);
                // The display is clamped to roundLength, so the buffer seconds never show; with
                // roundLength 60, a remaining 63 seconds shows as 01:00.
                timeSpan = remainingRoundTime < maxRoundTime ? remainingRoundTime : maxRoundTime;
            }

            int totalHours = (timeSpan.Hours) + (timeSpan.Days * 24);
            if (totalHours > 0)
            {
                // Days are folded into hours; for example, 3725 seconds shows as 01:02:05.
                countdownClock.text = string.Format("{0:D2}:{1:D2}:{2:D2}", totalHours, timeSpan.Minutes, timeSpan.Seconds);

            }
            else if (timeSpan.Minutes > 0)
            {
                countdownClock.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);

            }
            else
            {
                // Under a minute the clock shows a single leading zero, for example 0:42.
                countdownClock.text = string.Format("0:{0:D2}", timeSpan.Seconds);
            }
            return totalSeconds;
        }

        void BeginRound()
        {
            Static.mouseCanDrag = true;
            status = RSBE.MATCH_STATUS.ACTIVE;
            Debug.Log(string.Format("Start {0} , End {1}", startTime, endTime));
        }

        public void EndRound()
        {
            match.status = RSBE.MATCH_STATUS.BETWEEN_ROUNDS;
            Debug.Log("ROUND IS OVER!!");
            StartCoroutine(endRoundRoutine());
        }


        IEnumerator endRoundRoutine()
        {
            GetMatchUpdate();
            // The reveal waits for the refreshed match so the opponent's move and result are
            // current.
            while (waitingForMatchUpdate)
                yield return null;

            CardData opponentMove = match.OpponentsLastMove();
            if (player.move != CardData.NoCard)
            {
                playerCard = playerGrid.cardsById[player.move.id];
            }

            if (opponent.move != CardData.NoCard)
            {
                opponentCard = opponentGrid.cardsById[opponent.move.id];
                // The opponent card was placed with placeholder data and gets the real card here;
                // waiting one frame lets that data apply before the face is shown.
                opponentCard.setCardData(opponentMove);
                yield return new WaitForEndOfFrame();
                opponentCard.showFace(true);
            }


            // Any other decision value shows no message.
            switch (match.GetLastResult())
            {
                case DECISION.WIN:
                    gameMessage.ShowMessage(Lang.Say("YOU WIN"));
                    break;
                case DECISION.LOSE:
                    gameMessage.ShowMessage(Lang.Say("YOU LOSE"));
                    break;
                case DECISION.DRAW:
                    gameMessage.ShowMessage(Lang.Say("DRAW"));
                    break;
            }

            StartCoroutine(nextRoundRoutine());
        }

        IEnumerator nextRoundRoutine()
        {
            // Times are recomputed from the refreshed match before the clock restarts; if the
            // match is no longer ACTIVE, the restarted loop exits at once.
            SetRoundTimes();
            StopCoroutine(countdown);
            countdown = StartCoroutine(CountdownClockRoutine());
            // Leaves four seconds to read the result before the cards are burned.
            yield return new WaitForSeconds(4f);

            // Must run before SetNextRound, which clears the moves and cached cards that this step
            // reads.
            CleanupRound();
            SetNextRound();
            yield return null;
        }

        void CleanupRound()
        {
            if (player.move != CardData.NoCard)
            {
                // The played positions are removed from both selections before the cards burn.
                playerGrid.cardSelection.removeCard(player.move.position);
                playerCard.Burn();
            }


            if (opponent.move != CardData.NoCard)
            {
                opponentGrid.cardSelection.removeCard(opponent.move.position);
                opponentCard.Burn();
            }

            counter.UpdateCounter();
        }

        void SetNextRound()
        {
            // The match counts as over once the server reports any non-empty winner.
            if (CheckForMatchIsOver())
            {
                gameMessage.ShowMessage("Match Over");
                RoundText.text = Lang.Say("Complete") + " - " + match.rounds + Lang.Say("rounds");
                // The winner holds a player number: a match with clientRole is a win, 0 is a draw,
                // and anything else is a loss.
                int winner = System.Convert.ToInt32(match.winner);
                if (winner == match.clientRole)
                {
                    Static.result = Lang.Say("YOU WIN");
                }
                else if (winner == 0)
                {
                    Static.result = Lang.Say("DRAW");
                }
                else
                {
                    Static.result = Lang.Say("YOU LOSE");
                }

                ShowEndResult();
            }
            else
            {
                // Clearing the moves resets hasPlaced so the next pair of moves can end the next
                // round.
                playerCard = null;
                opponentCard = null;
                player.clearMove();
                opponent.clearMove();

                startTime = match.LastMoveTime();
                endTime = startTime.AddSeconds(match.roundLength + BUFFER_TIME);
                BeginRound();
            }
        }

        bool CheckForMatchIsOver()
        {
            return match.winner != "";
        }

        void ShowEndResult()
        {
            SceneManager.LoadScene("Result");
        }

        public void setCurrentMove(SIDE side, int position)
        {
            //this should disable card dragging

            if (side == SIDE.PLAYER)
            {
                // A player move only locks dragging here; the move itself is recorded through
                // PlayerPlace and GamePlayer.place.
                Static.mouseCanDrag = false;
            }
            if (side == SIDE.OPPONENT)
            {
                onMoveMade(side, position);
            }
        }

        public void onMoveMade(SIDE side, int position)
        {

            if (side == SIDE.OPPONENT)
            {
                // Animates the opponent's card at the given grid position onto its place and
                // records that card as the opponent's move.
                opponentCard = Static.opponentGrid.GetComponent<AutoCardDrag>().dragCardToTarget(position);
                opponent.place(opponentCard.data);
            }
            else
            {
                Debug.LogWarning(string.Format("Player Move Position{0}", player.move.position));
                // Reached from GamePlayer.place on the player side, after player.move is set.
                submitMove();
                //request move submission
            }


            // Whichever side places second triggers the end of the round.
            if (player.hasPlaced && opponent.hasPlaced)
            {
                EndRound();
            }
        }

        void submitMove()
        {
            // Sends the chosen card's id and grid position along with the session token and game
            // id.
            var data = new Dictionary<string, object>
            {
                {"jwt_token", Static.sessionToken },

                {"match_type", RSBE.MatchTypeToString(match.type) },
                {"username" , Static.username },
                {"card_number", player.move.id },
                {"gameid", Static.currentMatch.id },
                {"card_position", player.move.position }
            };
            Debug.Log(string.Format("Submit move {0} for {1} pos: {2}", data["card_number"], data["gameid"], player.move.position));
            ServerManager.socket.Emit("move", data);
        }

        public void MakeNoMove()
        {
            var data = new Dictionary<string, object>
            {
                {"jwt_token", Static.sessionToken },
                {"match_type", RSBE.MatchTypeToString(match.type) },
                {"username", Static.username },
                {"card_number", "NONE" },
                {"gameid", Static.currentMatch.id },
                {"card_position", -1 }
            };
            ServerManager.socket.Emit("move", data);
            Debug.Log("No move submited, match type: " + data["match_type"]);
        }

        public void quitMatch()
        {
            var data = new Dictionary<string, string>
            {
                {"jwt_token", Static.sessionToken },
                {"publickey", Static.walletAddress },
                {"username", Static.username },
                {"gameid", match.id }
            };
            Debug.Log("Emit End_game gameid: " + data["gameid"] + " username: " + data["username"] + "\npubkey: " + data["publickey"]);

            // Sends the session token, wallet address, username and game id to end the game.
            ServerManager.socket.Emit("End_Game", data);

        }

        public void GetServerTime()
        {

            Debug.Log("Offset " + Static.serverTimeOffset);
            Debug.Log(ServerTime());



        }


        //temporary
        public void GoHome()
        {
            // Leaves the match on the server before returning to the menu scene.
            LeaveMatch(match.id);
            Debug.Log("GO HOME PRESSED");
            SceneManager.LoadScene("GameMenu");
        }
    }
}
