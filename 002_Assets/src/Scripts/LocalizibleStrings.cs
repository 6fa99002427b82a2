/*
 * Holds the game's interface texts in ten languages, as ten static string lists filled in
 * parallel, and names each text position with the StringEtalon enum. LoadStringToMemory appends
 * one entry per message to every list in one fixed order, so index i holds the same message in all
 * ten languages, and the enum member whose value is i names that message. The lists start empty
 * and are filled only by that method, which returns at once when the English list already has
 * entries. Code reading the lists must therefore run after the first call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour whose data is all static. The ten lists and LoadStringToMemory belong to the
/// type, not to an instance, so they can be used whether or not this component sits in a scene, and
/// every instance sees the same lists.
/// </summary>
public class LocalizibleStrings : MonoBehaviour 
{
	/// <summary>
	/// English texts. Each of the ten lists starts empty and gets exactly one entry per block in
	/// LoadStringToMemory, in the same order, so index i holds the same message in every list.
	/// Until that method has run, indexing any of them throws ArgumentOutOfRangeException.
	/// </summary>
	public static List<string> englishStrings = new List<string>();
	public static List<string> russianStrings = new List<string>();
	public static List<string> frenchStrings = new List<string>();
	public static List<string> italianStrings = new List<string>();
	public static List<string> germanStrings = new List<string>();
	public static List<string> spanishStrings = new List<string>();
	public static List<string> chineseStrings = new List<string>();
	/// <summary>
	/// Japanese texts. Several entries use full-width punctuation where the European lists use
	/// ASCII, such as the colons in entries 21, 25 and 26.
	/// </summary>
	public static List<string> japanStrings = new List<string>();
	public static List<string> koreanStrings = new List<string>();
	/// <summary>
	/// Portuguese texts, the last list filled in each block. Like the other nine it is public and
	/// static, so any code can change it. A Remove or Insert made elsewhere shifts its later
	/// entries out of step with the other lists.
	/// </summary>
	public static List<string> portugalStrings = new List<string>();

	void Start () 
	{
		
	}
	
	void Update () 
	{	
	}

	/// <summary>
	/// Fills all ten lists with 79 messages, one block per message. Each block adds that message's
	/// text to every list in the fixed language order English, Russian, French, Italian, German,
	/// Spanish, Chinese, Japanese, Korean, Portuguese. Nothing is returned. After the call, the
	/// StringEtalon value of a message is its index in every list.
	/// </summary>
	public static void LoadStringToMemory()
	{
		// Only the English count is tested. A second call finds 79 entries and leaves at once, so
		// the lists do not double up as long as they are filled and cleared together. If
		// englishStrings alone were emptied, a new call would append 79 more entries to each of
		// the other nine, after their existing ones.
		if (englishStrings.Count > 0)
			return; // the strings have been already loaded

		// Entry 0, named by StringEtalon.MultiplayerButton, which is explicitly zero. Every later
		// entry sits one position after the block before it, so this block must stay first.
		englishStrings.Add ("Multiplayer");
		russianStrings.Add ("Сетевая игра");
		frenchStrings.Add ("Jeu en réseau");
		italianStrings.Add ("Gioco in rete");
		germanStrings.Add ("Netzwerkspiel");
		spanishStrings.Add ("Multijugador");
		chineseStrings.Add ("多人游戏");
		japanStrings.Add ("オンラインマルチプレイ");
		koreanStrings.Add ("온라인 게임");
		portugalStrings.Add ("Jogo de rede");

		// Entry 1, StringEtalon.Connecting, a short status word. Spanish and Portuguese store the
		// same text here; entries are matched by position, not by content.
		englishStrings.Add ("Connecting");
		russianStrings.Add ("Подключение");
		frenchStrings.Add ("Connexion");
		italianStrings.Add ("Connessione");
		germanStrings.Add ("Verbinden");
		spanishStrings.Add ("Conectando");
		chineseStrings.Add ("连接");
		japanStrings.Add ("接続中");
		koreanStrings.Add ("접속중");
		portugalStrings.Add ("Conectando");

		// Entry 2, StringEtalon.InvitationDecline, a one-sentence notice that the player's
		// invitation was refused.
		englishStrings.Add ("Your invitation was declined");
		russianStrings.Add ("Ваше приглашение было отклонено");
		frenchStrings.Add ("Votre invitation a été rejetée");
		italianStrings.Add ("Il suo invito è stato respinto");
		germanStrings.Add ("Ihre Einladung wurde abgelehnt");
		spanishStrings.Add ("Su invitación fue rechazada");
		chineseStrings.Add ("您的邀请已被谢绝");
		japanStrings.Add ("招待が拒否されました");
		koreanStrings.Add ("상대방이 초대하신 것을 거절했습니다.");
		portugalStrings.Add ("Seu convite foi recusado");

		// Entry 3, StringEtalon.NetworkError: two short sentences, an error and a request to retry
		// later. The Japanese version mixes an ASCII period with Japanese punctuation inside the
		// text.
		englishStrings.Add ("Network error. Please try again later");
		russianStrings.Add ("Ошибка сети. Повторите попытку позже.");
		frenchStrings.Add ("Erreur réseau. Veuillez réessayer ultérieurement.");
		italianStrings.Add ("Errore di rete. Riprova in seguito.");
		germanStrings.Add ("Netzwerkfehler. Bitte versuchen Sie es später noch einmal.");
		spanishStrings.Add ("Error de la red. Vuelva a intentarlo más tarde.");
		chineseStrings.Add ("网络错误。请稍后再试。");
		japanStrings.Add ("ネットワークエラーが発生しました. しばらくしてから、もう一度お試しください。");
		koreanStrings.Add ("네트워크입니다. 나중에 다시 시도하십시오.");
		portugalStrings.Add ("Falha na rede. Tente novamente mais tarde.");

		// Entry 4, StringEtalon.LeaveGame, a question about exiting and stopping the game in
		// progress. The French wording is identical to entry 77 (ExitQuestion), so two indices can
		// hold the same text.
		englishStrings.Add ("Do you really want to exit and stop the game?");
		russianStrings.Add ("Вы действительно хотите выйти и прервать игру?");
		frenchStrings.Add ("Êtes-vous sûr de vouloir quitter le jeu ?");
		italianStrings.Add ("Davvero vuoi uscire e interrompere il gioco?");
		germanStrings.Add ("Möchten Sie das Spiel abbrechen?");
		spanishStrings.Add ("¿Realmente desea salir y parar el juego?");
		chineseStrings.Add ("您真的要退出并终止游戏吗？");
		japanStrings.Add ("本当にゲームを終了しますか？");
		koreanStrings.Add ("게임을 정말 종료하시겠습니까?");
		portugalStrings.Add ("Você tem certeza de que deseja sair e interromper o jogo?");

		// Entry 5, StringEtalon.FindOpponent, a progress label with no trailing punctuation in any
		// language.
		englishStrings.Add ("Looking for an opponent");
		russianStrings.Add ("Поиск соперника");
		frenchStrings.Add ("Recherche d’un adversaire");
		italianStrings.Add ("Ricerca dell'avversario");
		germanStrings.Add ("Suche nach einem Gegner");
		spanishStrings.Add ("Buscando el rival");
		chineseStrings.Add ("寻找竞争对手");
		japanStrings.Add ("相手を探す");
		koreanStrings.Add ("경쟁자 검색중");
		portugalStrings.Add ("Procurando o adversário");

		// Entry 6, StringEtalon.Accept, a button caption that sits next to entry 7. Caption
		// lengths vary widely, from two Chinese characters to a six-character Japanese phrase, so
		// a button sized for the English word may not fit every language.
		englishStrings.Add ("Accept");
		russianStrings.Add ("Принять");
		frenchStrings.Add ("Accepter");
		italianStrings.Add ("Accettare");
		germanStrings.Add ("Hinzufügen");
		spanishStrings.Add ("Aceptar");
		chineseStrings.Add ("接受");
		japanStrings.Add ("招待に応ずる");
		koreanStrings.Add ("승인");
		portugalStrings.Add ("Aceitar");

		// Entry 7, StringEtalon.Decline, the counterpart of entry 6. Because enum values follow
		// declaration order, the two members stay adjacent as long as the two blocks do.
		englishStrings.Add ("Decline");
		russianStrings.Add ("Отклонить");
		frenchStrings.Add ("Rejeter");
		italianStrings.Add ("Respingere");
		germanStrings.Add ("Ablehnen");
		spanishStrings.Add ("Rechazar");
		chineseStrings.Add ("谢绝");
		japanStrings.Add ("招待を拒否する");
		koreanStrings.Add ("거절");
		portugalStrings.Add ("Recusar");

		// Entry 8, StringEtalon.InvitePopUpLabel. The alphabetic versions begin in lower case and
		// the Japanese one begins with a particle, so none of them is a complete sentence on its
		// own; each reads as the end of a sentence that starts elsewhere.
		englishStrings.Add ("invites you to play");
		russianStrings.Add ("приглашает Вас играть");
		frenchStrings.Add ("vous invite à jouer");
		italianStrings.Add ("ti invita a giocare");
		germanStrings.Add ("lädt Sie zum Spielen ein");
		spanishStrings.Add ("le invita a jugar");
		chineseStrings.Add ("邀请您一起游戏");
		japanStrings.Add ("から招待状が届いています");
		koreanStrings.Add ("게임을 같이 하고자 초대합니다.");
		portugalStrings.Add ("convida você para jogar");

		// Entry 9, StringEtalon.WaitingOpponent, a plain status label with no trailing punctuation
		// or tokens.
		englishStrings.Add ("Waiting for the second player");
		russianStrings.Add ("Ожидание второго игрока");
		frenchStrings.Add ("L’attente de l’adversaire");
		italianStrings.Add ("In attesa del secondo giocatore");
		germanStrings.Add ("Warten auf zweiten Spieler");
		spanishStrings.Add ("Esperando al segundo jugador");
		chineseStrings.Add ("等待第二名玩家");
		japanStrings.Add ("2人目のプレイヤーを待っています");
		koreanStrings.Add ("상대방 검색중");
		portugalStrings.Add ("Esperando o segundo jogador");

		// Entry 10, StringEtalon.NoFriendsWithApp. The game's title is written inside each
		// translation, as it is in entries 43, 50 and 65. Renaming the game means editing those
		// four entries in all ten languages.
		englishStrings.Add ("Unfortunately, we have not detected the game Curling3D installed by your friends");
		russianStrings.Add ("К сожалению мы не обнаружили у Ваших друзей установленной игры Curling3D");
		frenchStrings.Add ("Désolés, mais nous n’avons trouvé aucun ami ayant le jeu Curling3D installé");
		italianStrings.Add ("Purtroppo non abbiamo rivelato il gioco di Curling3D installato dai tuoi amici");
		germanStrings.Add ("Leider haben Ihre Freunde kein Curling3D-Spiel eingestellt");
		spanishStrings.Add ("Lamentablemente no hemos detectado que sus amigos tengan instalado el juego Curling3D");
		chineseStrings.Add ("很遗憾，我们发现您的好友没有安装Curling3D 游戏。");
		japanStrings.Add ("残念ながら、「Curling3D」のゲームを利用しているお友達は見つけられませんでした");
		koreanStrings.Add ("유감스럽게도, 당신의 친구들에게 설치된 Curling3D 게임을 발견하지 못했습니다.");
		portugalStrings.Add ("Infelizmente, o Curling3D não foi instalado nos computadores dos seus amigos");

		// Entry 11, StringEtalon.InviteForGameButton, a button caption. It is separate from entry
		// 15 (FirstRubricName) and entry 17 (InviteButtonInList), which hold other friend and
		// invite labels.
		englishStrings.Add ("Play with friends");
		russianStrings.Add ("Пригласить друга");
		frenchStrings.Add ("Inviter un ami");
		italianStrings.Add ("Invitare un amico");
		germanStrings.Add ("Einen Freund einladen");
		spanishStrings.Add ("Invitar a un amigo");
		chineseStrings.Add ("邀请一位好友");
		japanStrings.Add ("友達に薦めます");
		koreanStrings.Add ("친구 초대");
		portugalStrings.Add ("Convidar um amigo");

		// Entry 12, StringEtalon.TryButton, a short start caption. Every language stores a single
		// word or short phrase with no punctuation.
		englishStrings.Add ("Play now");
		russianStrings.Add ("Попробовать");
		frenchStrings.Add ("Essayer");
		italianStrings.Add ("Provare");
		germanStrings.Add ("Versuchen");
		spanishStrings.Add ("Probar");
		chineseStrings.Add ("尝试");
		japanStrings.Add ("スタート");
		koreanStrings.Add ("시도");
		portugalStrings.Add ("Tentar");

		// Entry 13, StringEtalon.RandomRival, the label for a game against an opponent the player
		// did not choose. The Japanese and Portuguese texts are full phrases, several times longer
		// than the English two words.
		englishStrings.Add ("Random game");
		russianStrings.Add ("Случайная игра");
		frenchStrings.Add ("Jeu aléatoire");
		italianStrings.Add ("Gioco casuale");
		germanStrings.Add ("Zufälliges Spiel");
		spanishStrings.Add ("Juego aleatorio");
		chineseStrings.Add ("随机游戏");
		japanStrings.Add ("対戦相手をランダムに選択します");
		koreanStrings.Add ("우연한 게임");
		portugalStrings.Add ("Jogo com um adversário aleatório");

		// Entry 14, StringEtalon.ContinueButton, a single word in most languages. Entry 53
		// (ResumeGameMessage) is a separate, longer caption that adds the word for game.
		englishStrings.Add ("Continue");
		russianStrings.Add ("Продолжить");
		frenchStrings.Add ("Continuer");
		italianStrings.Add ("Continuare");
		germanStrings.Add ("Weiterspielen");
		spanishStrings.Add ("Continuar");
		chineseStrings.Add ("继续");
		japanStrings.Add ("続ける");
		koreanStrings.Add ("계속");
		portugalStrings.Add ("Continuar");

		// Entry 15, StringEtalon.FirstRubricName, a heading text. The member named
		// SecondRubricName is entry 48, so the two headings sit far apart in the order and each is
		// reached only through its own member.
		englishStrings.Add ("Game with friends");
		russianStrings.Add ("Игра с другом");
		frenchStrings.Add ("Jouer avec un ami");
		italianStrings.Add ("Gioco con un amico");
		germanStrings.Add ("Spiel mit einem Freund");
		spanishStrings.Add ("Juego con amigos");
		chineseStrings.Add ("和好友玩游戏");
		japanStrings.Add ("友達とプレイ");
		koreanStrings.Add ("친구와의 게임");
		portugalStrings.Add ("Jogar com um amigo");

		// Entry 16, StringEtalon.PlayButtonInList. Chinese uses a single character here. Entry 17
		// follows as the invite caption named for the same list.
		englishStrings.Add ("Play");
		russianStrings.Add ("Играть");
		frenchStrings.Add ("Jouer");
		italianStrings.Add ("Giocare");
		germanStrings.Add ("Spielen");
		spanishStrings.Add ("Jugar");
		chineseStrings.Add ("玩");
		japanStrings.Add ("今すぐ遊ぶ");
		koreanStrings.Add ("게임한다");
		portugalStrings.Add ("Jogar");

		// Entry 17, StringEtalon.InviteButtonInList, the counterpart of entry 16. Its Russian and
		// Spanish wording is the same as in entry 11, but the two entries stay separate indices.
		englishStrings.Add ("Invite");
		russianStrings.Add ("Пригласить");
		frenchStrings.Add ("Inviter");
		italianStrings.Add ("Invitare");
		germanStrings.Add ("Einladen");
		spanishStrings.Add ("Invitar");
		chineseStrings.Add ("邀请");
		japanStrings.Add ("招待する");
		koreanStrings.Add ("초대한다");
		portugalStrings.Add ("Convidar");

		// Entry 18, StringEtalon.SavedGamesRubric, a heading. The Chinese text is the same as its
		// entry 33. Lookup is by index, not by text, so equal texts do not interfere.
		englishStrings.Add ("Saved games");
		russianStrings.Add ("Сохраненные игры");
		frenchStrings.Add ("Jeux sauvegardés");
		italianStrings.Add ("Giochi salvati");
		germanStrings.Add ("Gespeicherte Spiele");
		spanishStrings.Add ("Juegos guardados");
		chineseStrings.Add ("保存游戏");
		japanStrings.Add ("セーブデータ");
		koreanStrings.Add ("저장된 게임");
		portugalStrings.Add ("Jogos gravados");

		// Entry 19, StringEtalon.VictoriesLabel. English, Russian, French, Italian, German and
		// Spanish end with a colon (French with a space before it), while Chinese, Japanese,
		// Korean and Portuguese have none. A count shown after this label gets a separator in
		// those four only if the caller adds one.
		englishStrings.Add ("Victories:");
		russianStrings.Add ("Побед:");
		frenchStrings.Add ("Victoires :");
		italianStrings.Add ("Vittorie:");
		germanStrings.Add ("Siegzahl:");
		spanishStrings.Add ("Victorias:");
		chineseStrings.Add ("胜利");
		japanStrings.Add ("回勝ちました");
		koreanStrings.Add ("승리 건수");
		portugalStrings.Add ("Vitórias");

		// Entry 20, StringEtalon.DefeatsLabel. Portuguese has a colon here, unlike entry 19;
		// Chinese, Japanese and Korean still have none.
		englishStrings.Add ("Defeats:");
		russianStrings.Add ("Поражений:");
		frenchStrings.Add ("Pertes :");
		italianStrings.Add ("Sconfitte:");
		germanStrings.Add ("Verlustzahl:");
		spanishStrings.Add ("Derrotas:");
		chineseStrings.Add ("失败");
		japanStrings.Add ("回負けました");
		koreanStrings.Add ("실패 건수");
		portugalStrings.Add ("Derrotas:");
		
		// Entry 21, StringEtalon.StatisticsLabel. Japanese ends with a space and a full-width
		// colon, French with a colon straight after the word, and Chinese and Korean with no
		// colon.
		englishStrings.Add ("Statistics:");
		russianStrings.Add ("Статистика:");
		frenchStrings.Add ("Statistiques:");
		italianStrings.Add ("Statistiche:");
		germanStrings.Add ("Statistik:");
		spanishStrings.Add ("Estadística:");
		chineseStrings.Add ("统计数据");
		japanStrings.Add ("ゲーム統計 ：");
		koreanStrings.Add ("통계");
		portugalStrings.Add ("Estatística:");

		// Entry 22, StringEtalon.DeleteGameConfirm, a question in every language. Chinese and
		// Japanese end it with a full-width question mark, and Spanish also opens it with an
		// inverted one.
		englishStrings.Add ("Do you really want to delete the saved game?");
		russianStrings.Add ("Вы точно хотите удалить сохраненную игру?");
		frenchStrings.Add ("Êtes-vous sûr de vouloir supprimer le jeu ?");
		italianStrings.Add ("Davvero vuoi eliminare il gioco salvato?");
		germanStrings.Add ("Sind Sie sicher, dass Sie gespeichertes Spiel löschen möchten?");
		spanishStrings.Add ("¿Realmente desea eliminar el juego guardado?");
		chineseStrings.Add ("您真的要删除已保存的游戏吗？");
		japanStrings.Add ("セーブデータを削除してもよろしいですか？");
		koreanStrings.Add ("저장된 게임을 정말 제거하시겠습니까?");
		portugalStrings.Add ("Você tem certeza de que deseja excluir este jogo gravado?");

		// Entry 23, StringEtalon.DeleteButton, a single-word caption in every alphabetic language.
		englishStrings.Add ("Delete");
		russianStrings.Add ("Удалить");
		frenchStrings.Add ("Supprimer");
		italianStrings.Add ("Eliminare");
		germanStrings.Add ("Löschen");
		spanishStrings.Add ("Eliminar");
		chineseStrings.Add ("删除");
		japanStrings.Add ("削除する");
		koreanStrings.Add ("제거");
		portugalStrings.Add ("Excluir");

		// Entry 24, StringEtalon.DeletingInProgress, a status text with no final full stop in any
		// language.
		englishStrings.Add ("The saved game has been deleted");
		russianStrings.Add ("Удаление сохраненной игры");
		frenchStrings.Add ("Suppression du jeu sauvegardé");
		italianStrings.Add ("Eliminazione del gioco salvato");
		germanStrings.Add ("Löschen eines gespeicherten Spiels");
		spanishStrings.Add ("Eliminando el juego guardado");
		chineseStrings.Add ("已存游戏被删除");
		japanStrings.Add ("セーブデータの削除");
		koreanStrings.Add ("저장된 게임 제거");
		portugalStrings.Add ("Excluir um jogo gravado");

		// Entry 25, StringEtalon.EndsLabel, a label for a count of ends. English, Spanish and
		// Portuguese store the same text, Japanese ends with a full-width colon, and Chinese and
		// Korean have none.
		englishStrings.Add ("Ends:");
		russianStrings.Add ("Эндов:");
		frenchStrings.Add ("Manches:");
		italianStrings.Add ("End:");
		germanStrings.Add ("Ends-Zahl:");
		spanishStrings.Add ("Ends:");
		chineseStrings.Add ("结束");
		japanStrings.Add ("エンド回数：");
		koreanStrings.Add ("엔드 경기");
		portugalStrings.Add ("Ends:");

		// Entry 26, StringEtalon.StonesLabel. English and Italian store the same text, and the
		// colon pattern across languages is the same as in entry 25.
		englishStrings.Add ("Stones:");
		russianStrings.Add ("Камней:");
		frenchStrings.Add ("Pierres :");
		italianStrings.Add ("Stones:");
		germanStrings.Add ("Steinezahl:");
		spanishStrings.Add ("Piedras:");
		chineseStrings.Add ("石饼");
		japanStrings.Add ("ストーン個数：");
		koreanStrings.Add ("스톤 개수");
		portugalStrings.Add ("Pedras:");

		// Entry 27, StringEtalon.CreatingGameLabel, a progress label with no trailing dots or
		// ellipsis in any language.
		englishStrings.Add ("Creating the game");
		russianStrings.Add ("Создание игры");
		frenchStrings.Add ("Création du jeu");
		italianStrings.Add ("Creazione del gioco");
		germanStrings.Add ("Spielbeginn");
		spanishStrings.Add ("Creando el juego");
		chineseStrings.Add ("创建游戏");
		japanStrings.Add ("ゲーム設定");
		koreanStrings.Add ("게임 준비중");
		portugalStrings.Add ("Criar um jogo");

		// Entry 28, StringEtalon.TimeIsUpMessage, a short notice that the allowed time has run
		// out. No language adds punctuation.
		englishStrings.Add ("The time is up");
		russianStrings.Add ("Время вышло");
		frenchStrings.Add ("Le temps est écoulé");
		italianStrings.Add ("Il tempo è finito");
		germanStrings.Add ("Ihre Zeit ist abgelaufen");
		spanishStrings.Add ("Se acabó el tiempo");
		chineseStrings.Add ("时间结束");
		japanStrings.Add ("タイムアップ");
		koreanStrings.Add ("시간이 다 지났습니다");
		portugalStrings.Add ("O tempo acabou");

		// Entry 29, StringEtalon.YouTurnMessage. The lists carry no keys of their own, so the enum
		// member, spelled as declared, is the only name this text has.
		englishStrings.Add ("Your turn");
		russianStrings.Add ("Ваш ход");
		frenchStrings.Add ("À vous de jouer");
		italianStrings.Add ("Il tuo turno");
		germanStrings.Add ("Jetzt sind Sie dran");
		spanishStrings.Add ("Su turno");
		chineseStrings.Add ("轮到您了");
		japanStrings.Add ("あなたの番です");
		koreanStrings.Add ("당신의 차례입니다");
		portugalStrings.Add ("Sua vez");

		// Entry 30, StringEtalon.SaveGameConfirm, the plain save question. Entry 31 asks the same
		// question after first reporting that the opponent was disconnected.
		englishStrings.Add ("Do you want to save the game?");
		russianStrings.Add ("Вы хотите сохранить эту игру?");
		frenchStrings.Add ("Voulez-vous sauvegarder la partie de jeu ?");
		italianStrings.Add ("Vuoi salvare questo gioco?");
		germanStrings.Add ("Möchten Sie dieses Spiel speichern?");
		spanishStrings.Add ("¿Desea guardar este juego?");
		chineseStrings.Add ("您想要保存游戏吗？");
		japanStrings.Add ("ゲームをセーブしますか？");
		koreanStrings.Add ("본 게임을 저장하시겠습니까?");
		portugalStrings.Add ("Você deseja salvar este jogo?");

		// Entry 31, StringEtalon.SaveGameOnLeaveOpponentConfirm. Every language has two sentences:
		// a statement followed by a question about saving in order to finish later.
		englishStrings.Add ("Your opponent has been disconnected. Do you want to save this game in order to finish playing later on?");
		russianStrings.Add ("Ваш соперник отсоединился. Вы хотите сохранить эту игру, чтобы доиграть ее позже?");
		frenchStrings.Add ("Votre adversaire est déconnecté. Voulez-vous sauvegarder cette partie pour continuer plus tard ?");
		italianStrings.Add ("Il suo avversario si è disconnesso. Vuoi salvare questo gioco per finirlo dopo?");
		germanStrings.Add ("Ihr Gegner hat keine Verbindung mehr. Möchten Sie dieses Spiel speichern, um später weiterzuspielen?");
		spanishStrings.Add ("Su rival se desconectó. ¿Desea guardar este juego para terminar de jugar más tarde?");
		chineseStrings.Add ("您的对手已断开。您想要保存游戏已便以后完成比赛吗？");
		japanStrings.Add ("相手の通信は切断されています。途中から始めるために現状をセーブしますか？");
		koreanStrings.Add ("당신의 경쟁자가 접속을 중지시켰습니다. 본 게임을 나중에 계속해서 하실 수 있도록 저장하시겠습니까?");
		portugalStrings.Add ("O seu adversário foi desconectado. Você deseja salvar este jogo para terminá-lo mais tarde?");

		// Entry 32, StringEtalon.OpponentLeaveMessage, a statement that the opponent left without
		// agreeing to continue. Unlike entry 31, it asks nothing.
		englishStrings.Add ("Your opponent has left the game without any will to go on playing.");
		russianStrings.Add ("Ваш соперник вышел из игры без согласия на ее продолжение.");
		frenchStrings.Add ("Votre adversaire a quitté le jeu sans vouloir le continuer.");
		italianStrings.Add ("Il suo avversario è uscito dal gioco senza dare consenso per continuarlo.");
		germanStrings.Add ("Ihr Gegner hat das Spiel abgebrochen, ohne zuzustimmen, dies fortzusetzen");
		spanishStrings.Add ("Su rival salió del juego sin el deseo de seguir.");
		chineseStrings.Add ("您的对手不想继续游戏已离开。");
		japanStrings.Add ("相手がゲームを切断しました");
		koreanStrings.Add ("당신의 경쟁자가 게임을 나중에 계속해서 하고자 하는 동의 없이 게임을 떠났습니다.");
		portugalStrings.Add ("Seu adversário saiu do jogo e não pretende continuá-lo.");

		// Entry 33, StringEtalon.SavingGameInProgress, a progress label. Entry 36 holds the
		// upper-case heading about saving an interrupted game.
		englishStrings.Add ("Saving the game");
		russianStrings.Add ("Сохранение игры");
		frenchStrings.Add ("Sauvegarde du jeu");
		italianStrings.Add ("Salvataggio del gioco");
		germanStrings.Add ("Speichern des Spiels");
		spanishStrings.Add ("Guardando el juego");
		chineseStrings.Add ("保存游戏");
		japanStrings.Add ("ゲームのセーブ中");
		koreanStrings.Add ("게임 저장 중");
		portugalStrings.Add ("Salvar o jogo");

		// Entry 34, StringEtalon.UpdatingGameInfo, a progress label for refreshing the game data.
		englishStrings.Add ("Updating the game data");
		russianStrings.Add ("Обновление игровых данных");
		frenchStrings.Add ("Mise à jour des données du jeu");
		italianStrings.Add ("Aggiornamento dei dati del gioco");
		germanStrings.Add ("Aktualisierung der Spieldaten");
		spanishStrings.Add ("Actualización de datos del juego");
		chineseStrings.Add ("更新游戏资料");
		japanStrings.Add ("ゲームデータを更新中");
		koreanStrings.Add ("게임 업그레이드 중");
		portugalStrings.Add ("Atualização dos dados do jogo");

		// Entry 35, StringEtalon.ConnectionLostMessage, one of the longer messages. It reports
		// that the server connection was lost and says the game can be continued, once connected
		// again, by inviting the opponent, so the area that shows it must allow several lines.
		englishStrings.Add ("The connection with the server has been lost. You will be able to continue the game after the connection is restored, by sending an invitation to your opponent.");
		russianStrings.Add ("Соединение с сервером прервано. Вы сможете продолжить игру после восстановления соединения, послав приглашение сопернику.");
		frenchStrings.Add ("Connexion serveur interrompue. Vous pourrez continuer le jeu dès la reprise de connexion après avoir envoyé une invitation à votre adversaire.");
		italianStrings.Add ("La connessione con il server è interrotta. Potrai continuare il gioco dopo il recupero della connessione inviando l'invito all'avversario.");
		germanStrings.Add ("Keine Verbindung zum Server mehr. Sie können das Spiel beim nächsten Verbinden fortsetzen. Dazu brauchen Sie die Einladung an den Gegner zu senden.");
		spanishStrings.Add ("Se perdió la conexión con el servidor. Puede continuar el juego después de recuperar la conexión, enviando una invitación al rival.");
		chineseStrings.Add ("与服务器的连接已断开。服务器连接修复后您可以再次邀请您的对手继续游戏。");
		japanStrings.Add ("サーバーへの接続が中断されました。接続された後、相手に招待状を送って、ゲームを再開することができます");
		koreanStrings.Add ("서버와의 접속은 중지되었습니다. 접속 복구 후 경쟁자를 초대하여 게임을 계속해서 하실 수 있겠습니다.");
		portugalStrings.Add ("A conexão com o servidor foi interrompida. Assim que a conexão for restabelecida, você poderá enviar um convite ao seu adversário e resumir o jogo.");

		// Entry 36, StringEtalon.SaveLabelInSaveDialog. The alphabetic versions are stored already
		// in capitals, so the upper case comes from the text itself; the Chinese, Japanese and
		// Korean scripts have no letter case.
		englishStrings.Add ("SAVING THE INTERRUPTED GAME");
		russianStrings.Add ("СОХРАНИЕ ПРЕРВАННОЙ  ИГРЫ");
		frenchStrings.Add ("SAUVEGARDE DU JEU INTERROMPU");
		italianStrings.Add ("SALVATAGGIO DEL GIOCO INTERROTTO");
		germanStrings.Add ("SPEICHERN DES ABGEBROCHENEN SPIELS");
		spanishStrings.Add ("GUARDANDO EL JUEGO INTERRUMPIDO");
		chineseStrings.Add ("保存被中断的游戏");
		japanStrings.Add ("中断されたゲームの保存");
		koreanStrings.Add ("중지된 게임 저장");
		portugalStrings.Add ("SALVAR O JOGO INTERROMPIDO");

		// Entry 37, StringEtalon.LastSaveDateLabel. English, Russian, Italian, Spanish and
		// Portuguese end with a colon and Chinese with a full-width one, while French, German,
		// Japanese and Korean have none. A date shown after it gets no separator from the text in
		// those four.
		englishStrings.Add ("Last saved game date:");
		russianStrings.Add ("Дата последнего сохранения:");
		frenchStrings.Add ("Date de la dernière sauvegarde");
		italianStrings.Add ("Data dell'ultimo salvataggio:");
		germanStrings.Add ("Datum der letzten Veränderung");
		spanishStrings.Add ("Fecha del último juego guardado:");
		chineseStrings.Add ("上次保存的游戏日期：");
		japanStrings.Add ("最後のゲーム保存日時");
		koreanStrings.Add ("최종 저장일");
		portugalStrings.Add ("Data da última gravação:");

		// Entry 38, StringEtalon.SaveButton, the action caption. It is distinct from entry 33,
		// which names the saving while it is in progress.
		englishStrings.Add ("Save");
		russianStrings.Add ("Сохранить");
		frenchStrings.Add ("Sauvegarder");
		italianStrings.Add ("Salvare");
		germanStrings.Add ("Speichern");
		spanishStrings.Add ("Guardar");
		chineseStrings.Add ("保存");
		japanStrings.Add ("保存する");
		koreanStrings.Add ("저장");
		portugalStrings.Add ("Salvar");

		// Entry 39, StringEtalon.CancelButton, a single word in every language.
		englishStrings.Add ("Cancel");
		russianStrings.Add ("Отмена");
		frenchStrings.Add ("Annuler");
		italianStrings.Add ("Annulla");
		germanStrings.Add ("Abbrechen");
		spanishStrings.Add ("Cancelar");
		chineseStrings.Add ("注销");
		japanStrings.Add ("キャンセル");
		koreanStrings.Add ("취소");
		portugalStrings.Add ("Cancelar");

		// Entry 40, StringEtalon.GameNotFoundOnOpponent: in every language, two sentences saying
		// the opponent already deleted the game and a new one must be started.
		englishStrings.Add ("Your opponent has already deleted the game. Start the game again.");
		russianStrings.Add ("Ваш соперник уже удалил игру. Начните игру заново.");
		frenchStrings.Add ("Votre adversaire a déjà supprimé le jeu. Recommencez le jeu.");
		italianStrings.Add ("Il suo avversario ha già eliminato il gioco.   Inizia il gioco da capo.");
		germanStrings.Add ("Ihr Gegner hat schon das Spiel gelöscht. Spielen Sie erneut!");
		spanishStrings.Add ("Su rival ya eliminó el juego. Empiece el juego de nuevo:");
		chineseStrings.Add ("您的对手已删除游戏。请重新开始。");
		japanStrings.Add ("相手がゲームを削除しました。新しいゲームを始めて下さい");
		koreanStrings.Add ("경쟁자가 게임을 이미 제거했습니다. 게임을 다시 시작해 보십시오.");
		portugalStrings.Add ("Seu adversário já excluiu o jogo. Você deve começar um novo jogo.");

		// Entry 41, StringEtalon.OkButton. Seven languages store the same two Latin letters, while
		// Chinese, Japanese and Korean have their own words. Worked lookup:
		// (int)StringEtalon.OkButton is 41, and index 41 of each list holds this block's text for
		// that language.
		englishStrings.Add ("Ok");
		russianStrings.Add ("Ok");
		frenchStrings.Add ("Ok");
		italianStrings.Add ("Ok");
		germanStrings.Add ("Ok");
		spanishStrings.Add ("Ok");
		chineseStrings.Add ("好的");
		japanStrings.Add ("はい");
		koreanStrings.Add ("오케이");
		portugalStrings.Add ("Ok");

		// Entry 42, StringEtalon.BuyButton, a one-word purchase caption. Entry 62 is the longer
		// caption for buying the complete version.
		englishStrings.Add ("Buy");
		russianStrings.Add ("Купить");
		frenchStrings.Add ("Acheter");
		italianStrings.Add ("Comprare");
		germanStrings.Add ("Einkaufen");
		spanishStrings.Add ("Comprar");
		chineseStrings.Add ("购买");
		japanStrings.Add ("購入");
		koreanStrings.Add ("구입");
		portugalStrings.Add ("Comprar");

		// Entry 43, StringEtalon.CongratulationsMessage, the one-month variant; entry 65
		// (CongratulationsMessageWeek) is the one-week variant. The length of the free period is
		// written into each entry's text, not passed in.
		englishStrings.Add ("Congratulations! Now you can play the Curling3D mutliplayer version with your friends, absolutely FREE. The term of a multiplayer time is one month!");
		russianStrings.Add ("Поздравляем! Теперь вы можете  играть в сетевую версию Curling3D со своими друзьями. Срок БЕСПЛАТНОЙ  сетевой игры один месяц!");
		frenchStrings.Add ("Félicitations ! Maintenant vous pouvez jouer à l’Curling3D version réseau avec vos amis. Le jeu en réseau GRATUIT expire dans un mois!");
		italianStrings.Add ("Congratulazioni! Adesso puoi giocare nella versione in rete di Curling3D con i tuoi amici. Il periodo di gioco GRATUITO in rete è di un mese!");
		germanStrings.Add ("Hurra! Jetzt können Sie mit ihren Freunden im Curling3D-Netzwerkspiel KOSTENLOS spielen! Eine Testzeit beträgt einen Monat!");
		spanishStrings.Add ("¡Felicidades! Ahora puede jugar totalmente GRATIS a la versión de multijugador de Curling3D con sus amigos. ¡El plazo de la versión de prueba es de un mes!");
		chineseStrings.Add ("恭喜！现在您可以和您的好友进行Curling3D多人版本游戏了，完全免费的。测试时间为一个月！");
		japanStrings.Add ("ようこそ！これから「Curling3D」のオンラインマルチプレイゲームを友達と一緒に遊ぶことができます。無料オンラインプレイの期限は一ヶ月間です！");
		koreanStrings.Add ("축하합니다! 앞으로 친구들과 같이 Curling3D 게임의 온라인 버전을 하실 수 있겠습니다. 무료 온라인게임의 시험기간은 1개월입니다.");
		portugalStrings.Add ("Parabéns! Agora você poderá jogar Curling3D na rede com seus amigos. A versão GRATUITA de rede está disponível por um mês!");

		// Entry 44, StringEtalon.TrialTimeIsUp, the end of the free multiplayer period. Entry 45
		// covers the end of a paid subscription.
		englishStrings.Add ("The term of a multiplayer time is up.");
		russianStrings.Add ("Пробный период истек.");
		frenchStrings.Add ("La période d'essai est écoulée.");
		italianStrings.Add ("Il periodo di prova è scaduto.");
		germanStrings.Add ("Kostenlose Testzeit ist abgelaufen.");
		spanishStrings.Add ("El periodo de prueba ha terminado.");
		chineseStrings.Add ("测试时间已到");
		japanStrings.Add ("無料期間が過ぎています");
		koreanStrings.Add ("시험기간은 만료되었습니다.");
		portugalStrings.Add ("O prazo da versão experimental venceu.");

		// Entry 45, StringEtalon.SubscriptionTimeIsUp, one sentence in every language, the paid
		// counterpart of entry 44.
		englishStrings.Add ("The term of a subscription time is up.");
		russianStrings.Add ("Период подписки истек.");
		frenchStrings.Add ("La période de souscription a expiré.");
		italianStrings.Add ("Il periodo di abbonamento è scaduto.");
		germanStrings.Add ("Das Abonnement ist abgelaufen.");
		spanishStrings.Add ("El periodo de suscripción ha caducado.");
		chineseStrings.Add ("认购期已过期。");
		japanStrings.Add ("サブスクリプションの期限が切れている。");
		koreanStrings.Add ("가입 기간이 만료되었습니다.");
		portugalStrings.Add ("O período de subscrição expirou.");

		// Entry 46, StringEtalon.BuyMultiplayerMessage. The price and the one-month term are
		// written into each text, so changing either means editing all ten. Most versions break
		// the line with \n before the term, while Chinese and Portuguese stay on one line. Korean,
		// German and Portuguese write the amount with a decimal comma.
		englishStrings.Add ("You can buy a multiplayer subscription.\nThe term of subscription is one month, $0.99");
		russianStrings.Add ("Вы можете приобрести подписку на сетевую игру.\nСрок подписки - один месяц. Стоимость $0.99");
		frenchStrings.Add ("Vous pouvez acheter une inscription au jeu en réseau.\nPériode d'abonnement est de 1 mois. Prix : $0.99");
		italianStrings.Add ("Puoi acquistare l'iscrizione per i giochi in rete.\nL'iscrizione è valida per un mese. Il costo è di $0.99");
		germanStrings.Add ("Sie können den Erhalt von Informationen über Netzwerkspiel aktivieren.\nLaufzeit Multiplayer 1 Monat. Die Kosten betragen 0,99 $");
		spanishStrings.Add ("Puede comprar la suscripción de multijugador.\nEl plazo de suscripción es de un mes.Precio $0.99");
		chineseStrings.Add ("您可以购买一个多人游戏签名。认购期 - 一个月。订购一个月费用是0.99美元");
		japanStrings.Add ("オンラインマルチプレイの定期購入することができます。\n購読期間 - 1ヶ月。１ヵ月の購入価格は$0.99です。");
		koreanStrings.Add ("온라인게임의 가입을 구입하실 수 있습니다.\n이용권 가격은 $0,99입니다.");
		portugalStrings.Add ("Você gostaria de comprar a assinatura mensal do jogo de rede por apenas $0,99?");

		// Entry 47, StringEtalon.MultiplayerPromoMessage, the one-month promotion. Its one-week
		// form, MultiplayerPromoMessageWeek, is entry 74, appended much later, so the two members
		// are not adjacent.
		englishStrings.Add ("We would like to draw your attention to a multiplayer version (you have the whole month a of multiplayer version, free of charge)");
		russianStrings.Add ("Мы хотим предложить Вашему вниманию сетевую версию (у вас есть целый месяц бесплатной сетей игры)");
		frenchStrings.Add ("Nous vous offrons la version réseau (vous avez un mois entier de jeu en réseau gratuit)");
		italianStrings.Add ("Vorremmo offrire alla vostra attenzione il gioco in rete (ha un mese intero di gioco gratuito in rete)");
		germanStrings.Add ("Wir möchten Ihnen ein Netzwerkspiel anbieten. Sie erhalten das kostenlose Netzwerkspiel für ganzen Monat.");
		spanishStrings.Add ("Queremos ofrecer a su atención la versión de multijugador (tiene un mes completo de versión multijugador gratuita)");
		chineseStrings.Add ("我们非常愿意得到您对多人版本的关注（您有一整月的免费多人版本游戏时间）");
		japanStrings.Add ("オンライン版のゲームを差し上げます。（一ヶ月間の無料オンラインマルチプレイ）");
		koreanStrings.Add ("온라인 버전을 제안해 드리고 싶습니다 (1개월간 온라인게임을 무료 하실 수 있습니다)");
		portugalStrings.Add ("Gostaríamos de apresentar a versão de rede (você poderá jogar gratuitamente durante um mês)");

		// Entry 48, StringEtalon.SecondRubricName, the second of the two members named as rubrics;
		// the first is entry 15.
		englishStrings.Add ("Invite your friends");
		russianStrings.Add ("Пригласите своих друзей");
		frenchStrings.Add ("Invitez vos amis");
		italianStrings.Add ("Invita i tuoi amici");
		germanStrings.Add ("Freunde einladen");
		spanishStrings.Add ("Invite a sus amigos");
		chineseStrings.Add ("邀请您的好友");
		japanStrings.Add ("友達を招待してください");
		koreanStrings.Add ("친구를 초대해 보십시오");
		portugalStrings.Add ("Convide seus amigos");

		// Entry 49, StringEtalon.FacebookWallMessage, a short promotional description of the game
		// as a network simulator of curling, in two exclamatory sentences in most languages.
		englishStrings.Add ("A striking multiplayer network game! A realistic simulator of the famous and fascinating sport game Curling.");
		russianStrings.Add ("Потрясающая сетевая игра! Реалистичный симулятор известной увлекательной спортивной игры Кёрлинг.");
		frenchStrings.Add ("Un jeu magnifique en réseau ! Un simulateur réaliste du célèbre jeu sportif captivant Curling.");
		italianStrings.Add ("Incredibile gioco in rete Chapaev! Realistica simulazione del famosissimo sportivo e divertente gioco di Curling.");
		germanStrings.Add ("Ein tolles Netzwerkspiel! Eine realistische Simulation des bekannten Sportspiels - Curling.");
		spanishStrings.Add ("¡Un juego de multijugador sorprendente! Simulador realístico del conocido y fascinante juego deportivo Curling");
		chineseStrings.Add ("一个突出的多人网络游戏！一个著名且吸引人的运动比赛冰壶的真实模拟。");
		japanStrings.Add ("素晴らしいオンラインゲーム！エキサイティングで、有名なカーリングのスポーツゲームがリアルなシミュレーションゲームになりました");
		koreanStrings.Add ("놀랄 만한 온라인게임입니다! 컬링이라는 유명하고 재미있는 스포츠게임의 현실적인 모조품입니다.");
		portugalStrings.Add ("O jogo de rede fascinante! Simulador real do famoso jogo esportivo Curling.");

		// Entry 50, StringEtalon.FacebookWallMessage2, written in the first person as a message
		// from one player to a friend. It asks the friend to install the game on an iOS or Android
		// device and send an invitation, and it names the game, like entries 10, 43 and 65.
		englishStrings.Add ("Let us play against one another. It is very easy. Install the game Curling3D in your iOS or Android device and send me an invitation.");
		russianStrings.Add ("Давай сыграем друг против друга. Это просто. Установи игру Curling3D на свое iOS или Android устроство, зайди в Сетевую игру и пришли мне приглашение.");
		frenchStrings.Add ("Jouons l’un contre l’autre. C’est très facile. Installe le jeu Curling3D sur ton iOS ou sur ton appareil Android, entre dans le JEU EN RÉSEAU et envoie-moi une invitation.");
		italianStrings.Add ("Giochiamo uno contro l'altro. È molto semplice. Installa il gioco Curling3D sul tuo dispositivo iOS o Android, entra nel gioco in rete e mandami un invito.");
		germanStrings.Add ("Spielen wir gegeneinander! Es ist sehr einfach. Stell das Curling3D-Spiel auf Ihr iOS- oder Android-Gerät ein und lad mich aus dem Netzwerkspiel ein.");
		spanishStrings.Add ("Vamos a jugar uno contra el otro. Es muy fácil. Instala el juego Curling3D en tu dispositivo iOS o Android y envíame una invitación.");
		chineseStrings.Add ("让我们互相竞争。非常简单。在您的iOS or Android设备中安装游戏Curling3D并给我发送一份邀请。");
		japanStrings.Add ("「Curling3D」に参加しませんか？方法は非常に簡単です。「Curling3D」ゲームをiOSまたはAndroidデバイスでインストールし、ゲームに参加して私に招待状を送ってください。");
		koreanStrings.Add ("게임을 같이 할까요? 그것은 간단한 일입니다. Curling3D 게임을 자신의 iOS 또는 Android에 설치해 주시고, 온라인게임에 들어가셔서 저한테 초대를 보내 주십시오.");
		portugalStrings.Add ("Vamos jogar um contra o outro. Tudo é muito simples. Instale o Curling3D no seu dispositivo com iOS ou Android, entre no Jogo de rede e me envie um convite.");

		// Entry 51, StringEtalon.PurchasingLabel, the text asking the player to wait while a
		// purchase goes through. Entry 78 is the purchase-failure text.
		englishStrings.Add ("Purchasing. Please wait");
		russianStrings.Add ("Осуществляется покупка. Пожалуйста подождите");
		frenchStrings.Add ("Achat en cours, veuillez patienter");
		italianStrings.Add ("Acquisto in processo. Aspettare, per favore");
		germanStrings.Add ("Kauf. Warte bitte");
		spanishStrings.Add ("Se está realizando una compra. Espere, por favor");
		chineseStrings.Add ("正在购买。请稍候");
		japanStrings.Add ("購入しています。お待ちください。");
		koreanStrings.Add ("구입하는 중입니다. 좀 기다리십시오.");
		portugalStrings.Add ("A compra está sendo efetuada. Por favor, aguarde");

		// Entry 52, StringEtalon.EndsPlayedLabel. Chinese, Japanese and Korean have no colon here,
		// whereas in entry 25 the Japanese text had a full-width one.
		englishStrings.Add ("Played Ends:");
		russianStrings.Add ("Сыграно Эндов:");
		frenchStrings.Add ("Manches joués:");
		italianStrings.Add ("End giocati:");
		germanStrings.Add ("Ends gespielt:");
		spanishStrings.Add ("Ends jugados:");
		chineseStrings.Add ("游戏结束");
		japanStrings.Add ("エンド合計");
		koreanStrings.Add ("진행이 완료된 엔드 건수");
		portugalStrings.Add ("Ends completos:");
		
		// Entry 53, StringEtalon.ResumeGameMessage, a short caption in title case in English.
		englishStrings.Add ("Resume Game");
		russianStrings.Add ("Продолжить игру");
		frenchStrings.Add ("Reprendre le jeu");
		italianStrings.Add ("Riprendi gioco");
		germanStrings.Add ("Spiel fortsetzen");
		spanishStrings.Add ("Reanudar juego");
		chineseStrings.Add ("继续游戏");
		japanStrings.Add ("ゲームに戻る");
		koreanStrings.Add ("게임 계속하기");
		portugalStrings.Add ("Continuar Jogo");
		
		// Entry 54, StringEtalon.PurposeHeader. Entry 55 continues it: its English text starts
		// with a lower-case verb phrase, so header and description read as one sentence when set
		// one after the other. The Chinese header ends with a full-width colon.
		englishStrings.Add ("The purpose of the game");
		russianStrings.Add ("Цель игры");
		frenchStrings.Add ("Le but du jeu");
		italianStrings.Add ("Lo scopo del gioco");
		germanStrings.Add ("Ziel des Spieles");
		spanishStrings.Add ("Objetivo del juego");
		chineseStrings.Add ("游戏的目的：");
		japanStrings.Add ("ゲームの目標");
		koreanStrings.Add ("게임 목적");
		portugalStrings.Add ("Objetivo do jogo");

		// Entry 55, StringEtalon.PurposeDescription. The Chinese and Japanese texts start with a
		// space and contain more spaces inside, and the Korean one starts with a particle, so
		// every version depends on entry 54 standing before it.
		englishStrings.Add ("is to slide as many stones (rocks) as possible as close as possible to the center of the house (target), while trying to keep your opponent from doing the same.");
		russianStrings.Add ("закатить как можно больше камней, как можно ближе к центру дома (мишени). При этом стараясь помешать противнику сделать то же самое.");
		frenchStrings.Add ("est de faire glisser le plus grand nombre possible de pierres aussi près que possible du centre de la «maison» (cible), tout en essayant d’empêcher votre adversaire de faire de même.");
		italianStrings.Add ("è di lanciare più stones possibili il più vicino possibile al centro della casa (bersaglio), cercando nel contempo di impedirlo all'avversario.");
		germanStrings.Add ("ist es, möglichst viele Steine möglichst nahe am Zentrum des Hauses (der Zielscheibe) zu platzieren.");
		spanishStrings.Add ("rodar mientras más piedras posible, a la distancia, mientras más cercana, mejor, al centro de la casa (meta). Simultáneamente, tratando de impedir a su adversario hacer lo mismo.");
		chineseStrings.Add (" 尽可能的将更多的石壶推滑 到离圆垒中心（目标）越 近越好。同时还要努力的干 扰对手达到这样的目的。");
		japanStrings.Add (" は、相手が同じことをするのを阻止 しながら、できるだけたくさんのスト ーン（石）をできるだけ円の中心に 近づけることです。");
		koreanStrings.Add ("은 돌을 하우스 (목적) 중심에 가능한 한 가까이 빠지는 것이다. 동시에 상대에게 더 같은 것을 하게에 저지해야 한다.");
		portugalStrings.Add ("colocar a quantidade máxima possível de pedras mais próximo possível do centro da casa (alvo) tentando impedir que o adversário faça o mesmo.");

		// Entry 56, StringEtalon.RulesHeader, the heading whose description follows at entry 57.
		englishStrings.Add ("The rules of Curling");
		russianStrings.Add ("Правила керлинга");
		frenchStrings.Add ("Règlements du curling");
		italianStrings.Add ("Le regole di curling");
		germanStrings.Add ("Spielregeln");
		spanishStrings.Add ("Reglas de curling");
		chineseStrings.Add ("冰壶的规则");
		japanStrings.Add ("カーリングのルール");
		koreanStrings.Add ("Curling의 규칙");
		portugalStrings.Add ("As regras de Curling");

		// Entry 57, StringEtalon.RulesDescription, by far the longest text here. It describes a
		// curling match of ten ends, eight stones per team, scoring by the stones nearest the
		// centre of the house, and an extra end on a tie. Every version is one paragraph with no
		// \n, the Chinese and Japanese ones with spaces at short intervals, and the Korean one
		// with \" escapes for quotation marks.
		englishStrings.Add ("A game consists of 10 independent periods, called “ends”. Two teams, each of four players, take turns sliding heavy, polished granite stones across the ice curling sheet towards the house, a circular target marked on the ice. Each team has eight stones. The purpose is to accumulate the highest score for a game, points being scored for the stones resting closest to the centre of the house at the conclusion of each end, which is completed when both teams have thrown all of their eight stones. The curler tries to make his stone stop on a specific spot, or knock his opponents’ stones out of the house, depending on the most appropriate current tactic. Other team players may, with the help of special brooms, sweep the ice ahead of the stone, thereby slightly correcting its course. Last-rock or last-stone advantage in an end is called the hammer. Before the game, teams typically decide who gets the hammer in the first end by chance (such as a coin toss). In all subsequent ends, the hammer belongs to the team that did not score in the preceding end. In the event that neither team scores, the hammer remains with the same team. The winner is the team having the highest number of accumulated points at the completion of ten ends. If the teams are tied play continues for as many ends as may be required to break the tie. The winner of an extra end wins the game and the match.");
		russianStrings.Add ("Игра состоит из 10 независимых периодов, так называемых эндов. В течение одного энда команды по очереди выпускают по 8 камней. При розыгрыше камня игрок разгоняет по льду камень в направлении дома (мишени). При этом он пытается либо добиться остановки камня в определённом месте, либо выбить из зачётной зоны камни противников, в зависимости от текущей тактической цели. Другие игроки команды могут с помощью специальных щёток тереть лёд перед камнем, тем самым слегка подправляя его движение. После того, как разыграны все 16 камней, производится подсчёт очков в энде. Учитываются только те камни, которые находятся внутри дома (мишени). Команда, чей камень оказался ближе всего к центру, считается выигравшей энд. Она получает по одному очку за каждый камень, оказавшийся ближе к центру, чем все камни противника. В первом энде порядок команд определяется жеребьёвкой, во всех последующих открывает новый энд победитель предыдущего. При ничьей в последнем энде первым бросает победитель предпоследнего энда. Победитель определяется по сумме очков во всех эндах. В случае равенства очков после 10 эндов назначается дополнительный период, называемый экстра-эндом, победитель которого и становится победителем матча.");
		frenchStrings.Add ("Le jeu consiste de 10 périodes indépendantes appelées «manches». Pendant une manche, une équipe et ensuite l’autre lancent chacune à son tour 8 pierres. Pour jouer une pierre, le joueur la propulse sur la glace vers la «maison» (cible). Il doit aussi tenter de faire arrêter la pierre à un endroit précis, ou de faire sortir les pierres de ses adversaires de la zone de pointage. La tactique la plus appropriée dépend du but du moment. D’autres joueurs de l’équipe peuvent, à l’aide de brosses spéciales, balayer la glace devant la pierre, ayant pour but de corriger légèrement sa course. Une fois les 16 pierres jouées, on totalise les points de la manche. Seules les pierres à l’intérieur de la «maison» (cible) sont comptées. L’équipe gagnante d’une manche est celle possédant la pierre qui est la plus près du centre. Cette équipe reçoit un point pour chacune de ses pierres qui est plus près du centre que toutes les pierres de l’adversaire. Pour la première manche, un tirage au sort décide quelle équipe joue en premier. Pour toutes les manches suivantes, c’est l’équipe gagnante de la manche précédente qui ouvre la nouvelle manche. Si la manche précédente est une partie nulle, c’est l’équipe qui a remporté la manche avant celle-ci qui commence. L’équipe vainqueur du match est déterminée selon la somme des points de toutes les manches. Dans le cas d’égalité des points après les 10 manches, une période additionnelle nommée «manche supplémentaire» est jouée. Le gagnant de celle-ci devient le vainqueur du match.");
		italianStrings.Add ("La partita consiste in 10 periodi indipendenti, chiamati «mano». Durante una mano le due squadre lanciano a turno 8 stones ed il giocatore lancia lo stone sul ghiaccio verso la casa (bersaglio). Lo scopo è di accumulare il massimo punteggio per una partita, cercando di far fermare lo stone in un certo punto, oppure di “bocciare” gli stones dell'avversario dalla zona della casa,  in base alla strategia tattico scelta. Altri giocatori della quadra possono “scopare il ghiaccio” davanti allo stone con l'aiuto delle scope speciali, ottenendo così le correzioni del suo movimento. Dopo che sono stati giocati tutti gli 16 stones, viene calcolato il punteggio della mano. Sono considerati solo quelli stones che si trovano dentro la casa (bersaglio). La squadra, che ha lo stone più vicino al centro, è considerata come vincitrice della mano. La squadra ottiene un punto per ogni stone che si trova più vicino al centro rispetto a tutti gli stones dell'avversario. Alla primo mano l'inizio del gioco viene deciso tramite sorteggio tra le squadre avversarie, mentre successivamente l'inizio toccherà alla squadra che avrà vinto ogni precedente mano. In caso di parità all'ultima mano, lancerà  per primo il vincitore della penultima mano. Il vincitore viene definito in base al punteggio in tutte le mani. In caso di parità dei punteggi dopo 10 mani la partita deve continuare con un periodo aggiuntivo, chiamato extra end. Il vincitore degli extra end diventa il vincitore della partita.");
		germanStrings.Add ("Das Spiel besteht aus 10 Spielabschnitten,  den so genannten Ends. Während eines Ends geben die beiden gegnerischen Mannschaften abwechselnd je 8 Steine ab. Die Spieler lassen die Steine  über das Eis in Richtung des Hauses gleiten.  Dabei  muss der Stein   entweder an einer bestimmten Stelle stehen bleiben oder den gegnerischen Stein  verschieben. Das hängt  von der aktuellen Taktik ab. Die anderen Teamspieler wischen vor dem laufenden Stein mit Spezialbesen, um seine Bewegung zu  beeinflussen. Sobald alle 16 Steine in einem End gespielt worden sind, werden die Punkte zusammengezählt.  Berücksichtigt werden nur die Steine,  die innerhalb des Hauses  (der Zielscheibe) zum Stillstand gekommen sind.  Das Team, dessen Stein dem Zentrum am nächsten liegt, gewinnt das End.  Es bekommt einen Punkt für jeden Stein, der näher am Zentrum als alle gegnerischen Steine ist. Die Startreihenfolge für das erste End wird durch  Auslosung bestimmt. Das nächste End startet der Gewinner des vorherigen. Bei einem Unentschieden im letzten End fängt der Gewinner des vorletzten Ends an.  Wer nach allen Ends die meisten Punkte gesammelt hat,  gewinnt. Bei Punktengleichheit nach 10 Ends wird ein zusätzliches End gespielt, das sogenannte Extra-End. Wer dieses End gewinnt, gewinnt das Spiel. ");
		spanishStrings.Add ("El juego está compuesto de 10 períodos independientes, llamados “ends”. Durante un end, los equipos por turnos sueltan 8 piedras cada uno. En el proceso del juego con la piedra, el jugador acelera la piedra en la dirección hacia la casa (meta). Al mismo tiempo, él trata de llegar a parar la piedra en un lugar determinado, o golpear las piedras del adversario fuera de la zona de tanteo, dependiendo del objetivo táctico corriente. Otros jugadores del equipo pueden, utilizando cepillos especiales, frotar hielo frente la piedra, ajustando un poco su movimiento. Después de haber jugado con todas las 16 piedras, se realiza la cuenta del tanteo del end. Se cuentan, tan sólo las piedras que se encuentran dentro de la casa (meta). El equipo, cuya piedra resultó más cercana al centro, se considera ganador del end. Él recibe un tanto por cada piedra, que aparece más cerca del centro que todas las piedras del adversario. En el primer end, el orden de los equipos se determina por sorteo; todos los ends posteriores, se abren por el ganador del end anterior. En el caso de empate en el último end, el siguiente end empieza por el ganador del penúltimo end. El ganador se determina por el total de los tantos de todos los ends. En el caso de empate, después de10 ends, se asigna un período adicional, llamado extra-end, el ganador del cual gana el match.");
		chineseStrings.Add ("游戏由10个独立的时间段组成， 也就是所说的局。在每一局两队 按次序各推滑出8个石壶。在 比赛过程中游戏者在冰 上驱使石壶靠近目标方向。 这样他或者试图将石壶停到 一个固定的地方，或者 将对手的石壶击出标记区，这要 根据当前的战术目标决定。团 队里的其他游戏者可以 用专业的冰刷在石壶前面 擦冰，这样就可以稍微纠正 它的运动。 滑出16个石壶后，得出这 一局的最终比分。只计算那 些在圆垒（目标区域）内部的 石壶。哪个队的石壶越靠近圆 垒中心判定这一队胜局。 这个队每个石壶靠近圆 垒中心的数量多于对手的数 量就得一分。 第一局由抽签来决定先后顺 序，以后的每一局都是前 一局获胜的团队先开始。在平局 的情况下上一局的胜利者下 一局第一个扔石壶。 胜利者由总局数获得的总分 数决定。10局后在出现平 分的情况下要进行加时赛 -附 加局，这局比赛的胜利者将是 这场冰壶比赛的冠军。");
		japanStrings.Add ("ゲームは“エンド”と呼ばれる10 個の独立したピリオドで構成され ています。 目標とする氷の上にマークされた 円形の目標“ハウス”をめがけて各 ４人ずつの２チームが交互に重く磨 きをかけた花崗岩の石を氷上に滑ら せます。各チームは８つずつ石を 持っています。 目的はゲームで最高得点をとるこ とです。両チームが８つの石を投げ終 わった各エンドの最後にハウスの中 心に最も近い石にポイントが加算 され、そのポイントを重ねていっ た末の合計得点を競います。 カーラーは、その時々で最も適切 な戦略により、特定の場所に石をス トップさせたり、相手の石をハウスか らはじき出そうとします。他のチ ームの選手は、特別なほうきを使 って、それによってわずかにそのコ ースを修正するため、石の前の氷を 掃くことができます。 エンドの最後のロックまたは最後 のストーンの利点は、ハンマーと呼 ばれています。試合前、チームは通 常、（コイントスのような）公平な 方法によって誰が一番目のエンド にハンマーを投げるかを決めます。 後続のすべてのエンドでは、ハンマ ーは前のエンドで得点を得られなか ったチームが投げます。引き分け の場合、ハンマーは前回と同じチー ムが投げます。 10エンド終了後に総得点で最高点 を得たチームが勝者になります。引 き分けの場合、いずれかのチームが タイブレークするまでエンドは続き ます。追加のエンドの勝者はゲー ムと試合の勝者となります。");
		koreanStrings.Add ("게임은 \"끝\"이라는 10개의 기간이 있다. 한 \"끝\"동안에 팀은 8개 돌을 빠진다. 플레이어는 하우스 (목적) 방향에 돌을 아이스위에 빠진다. 그렇게 하여서 플레이어는 전술 목적에 따라서 더 많은 득점이 있는 곳에 돌을 빠지거나 상대의 돌을 보호 지역에서 청산해야 한다. 기타 팀 플레어들은 돌의 방향을 바꾸기 위하여 돌앞에 특별한 솔을 사용하여 아이스를 휩쓸 수 있다. 돌을 다 16개 빠진 후에 \"끝\"에서 득점을 계산한다. 하우스(목적)안에 있는 돌만 계산한다. 돌을 중심까지 가장 가까이 빠진 팀은 \"끝\"을 이긴다. 팀은 상대의 돌 위치보다는 중심까지 더 가까이 빠진 돌로 1독점을 받는다. 제1채 \"끝\"에서 순서를 제비결과로 정하고 다음과 같은 \"끝\"에서 승리자 팀은 게임을 시작한다. 무승부 하면 다음 \"끝\"에서 마지막에서 두 번째로 이긴 승이자 팀은 게임을 시작한다. 모든 \"끝\"의 득점을 다 계산하고 더 많이 득점이 있는 팀은 승리자이다. \"끝\"10개를 게임한 후에 무승부가 되면 더 한 추가 \"끝\"을 게임한다.");
		portugalStrings.Add ("O jogo consiste de 10 partidas independentes chamadas de ends. Durante um end cada uma das equipes, uma após a outra, solta 8 pedras. No lançamento de pedra o jogador a acelera na superfície de gelo em direção à casa (alvo). Assim ele tenta colocar a pedra em algum lugar específico ou retirar as pedras de seus adversários da zona de marcação, dependendo do objetivo tático atual. Outros jogadores da equipe podem varrer o gelo em frente da pedra para facilitar o seu movimento. Após o lançamento de todas as 16 pedras, os pontos de um end serão calculados. São consideradas somente aquelas pedras que ficam dentro da casa (alvo). A equipe, cuja pedra foi colocada mais próximo ao centro, vence o end. Ela recebe um ponto por cada pedra colocada mais próximo ao centro que todas as pedras do adversário. No primeiro end a ordem das equipes é estabelecida por meio de sorteio. Depois, cada novo end é aberto pela equipe vencedora do end anterior. Caso haja empate no último end, a equipe vencedora do penúltimo end começa primeiro. A equipe que acumulou mais pontos durante todos os ends programados é considerada vencedora. Caso as equipes tenham as quantidades de pontos iguais, após o décimo end começa mais um end adicional chamado de end extra, cujo vencedor é considerado o vencedor do jogo.");

		// Entry 58, StringEtalon.GuardZoneHeader. Italian and German keep the English term. The
		// Korean text is wrapped in double quotes, which the \" escapes place inside the string
		// itself.
		englishStrings.Add ("Free guard zone");
		russianStrings.Add ("Зона «свободных защитников»");
		frenchStrings.Add ("Zone de garde libre");
		italianStrings.Add ("Free guard zone");
		germanStrings.Add ("Free Guard Zone");
		spanishStrings.Add ("Zona de «defensores libres»");
		chineseStrings.Add ("“自由防守”区");
		japanStrings.Add ("フリーガードゾーン");
		koreanStrings.Add ("\"자유 보호 지역\"");
		portugalStrings.Add ("Zona de guarda livre");
		
		// Entry 59, StringEtalon.GuardZoneDescription, the rule that, while the first four stones
		// of an end are played, stones in the free guard zone may not be removed by the opponent.
		// The Korean version again uses \" escapes for quotation marks.
		englishStrings.Add ("Until four stones have been played (two from each side), stones in the free guard zone (those stones left in the area between the hog and tee lines, excluding the house) may not be removed by an opponent's stone. These are known as guard rocks. If the guard rocks are removed, they are replaced to where they were before the shot was thrown, and the opponent's stone is removed from play and cannot be replayed. This rule is known as the four-rock rule or the free guard zone rule.");
		russianStrings.Add ("Зона игровой площадки между зачётной линией (hog line) и линией центра «дома», исключая границы «дома», определяется как зона «свободных защитников». Правило зоны «свободных защитников» действует в каждом энде в период розыгрыша первых четырёх камней (т. е. первых двух камней каждой команды), а именно: камни, находящиеся в зоне «свободных защитников» (не касающиеся линии «дома»), не могут быть выбиты за пределы площадки камнями соперников. В случае их выбивания, камни, находившиеся в данной зоне, возвращаются на исходные позиции, а проведённый розыгрыш аннулируется. С начала розыгрыша пятого камня в энде правило зоны «свободных защитников» утрачивает свою силу.");
		frenchStrings.Add ("L’espace entre la ligne de jeu (Hogline) et la ligne traversant le centre de la «maison» (Teeline), excluant la «maison» elle-même, délimite la zone de garde libre. Le règlement de la zone de garde libre est en vigueur à chaque manche, au courant du jeu des quatre premières pierres (les deux premières pierres de chaque équipe). Les pierres qui se trouvent dans la zone de garde libre (excluant la «maison») ne peuvent être éjectées par les pierres des adversaires. Si une pierre qui se trouvait dans cette zone se fait éjecter, elle est remise à son emplacement original et la pierre de l’adversaire est retirée du jeu. À compter de la lancée de la cinquième pierre d’une manche, le règlement de la zone de garde libre n’est plus en vigueur.");
		italianStrings.Add ("L'area del gioco tra la hog line e la linea del centro della casa, con esclusione deli confini della casa, viene determinata come free guard zone, fgz. La regola di fgz viene utilizzata alla fine di ogni mano durante il gioco dei primi quattro stones (al lancio cioè dei primi due stones di ogni squadra); gli stones che si trovano in fgz (ovvero che non toccano la linea della casa), non possono essere “bocciati” fuori del campo dagli stones dell'avversario. Nel caso fossero stati bocciati, gli stones che si trovano in questa zona vengono rimessi nelle posizioni dove si trovavano, mentre la mano viene annullata. Dal momento in cui si gioca il quinto stone, la regola di fmz non è più valida.");
		germanStrings.Add ("Die Spielfläche  zwischen der „Hogline“ und der „Teeline“ (die Grenze des Hauses ausgenommen) heißt Free Guard Zone (FGZ). Die FGZ-Regel gilt für die Steine der Leads (d.h. für zwei erste Steine jeder Mannschaft), nämlich: die Steine, die innerhalb der FGZ liegen, dürfen von der gegnerischen Mannschaft nicht verschoben werden.  Falls der  in der FGZ liegende Stein verschoben ist, wird er an die Ausgangsstelle zurückgebracht und wieder abgegeben. Mit der Abgabe des fünften Stein tritt die FGZ-Regel außer Kraft.");
		spanishStrings.Add ("La zona de la cancha del juego  entre la línea de tanteo (hog line) y la línea del centro de “casa”, excluyendo los límites de “casa”, se determina como la zona de “defensores libres”. La regla de la zona de “defensores libres” es vigente en cada end, en el período de juego con  cuatro primeras piedras (es decir, con dos primeras piedras de cada equipo), y precisamente: las piedras, que se encuentran en la zona de “defensores libres” (o sea, no rozan con la línea de “casa”) no pueden tirarse fuera de los límites de la cancha por las piedras del adversario. En el caso de su tirada fuera de la cancha, las piedras, que se encontraban en la zona dada, retornan a las posiciones iniciales, y el juego realizado se anula. A partir del juego con la quinta piedra en el end, la regla de la zona “defensores libres” pierde su vigencia.");
		chineseStrings.Add ("掷球区在栏线（hog line） 和圆垒（house）之间，不包 括“圆垒”的边界，被定 义为“自由防守”区。 “自由防守”区规则作用于每局 的前四个冰壶石比赛期间（即每队 的前两个冰壶），也就是说“自 由防守”区域的冰壶石（不触及 到“圆垒线”），不能被对手冰 壶石掷击出界。如果出现撞击 的情况，在“自由防守”区的冰壶需 返回到原来的位置，所进行过的 比赛成绩将被取消。从第5个冰 壶比赛开始的赛局中“自由防 守”区的规则不再有效。");
		japanStrings.Add ("初めの4投（それぞれのチーム2投ず つ）を投げ終わるまでは、フリーガー ドゾーンにあるストーン（ハウスを除 く、ホッグとティーラインの間の 領域に残されたストーン）を相手チ ームのストーンがはじき出すこと はできません。これらは、 ガードロックとして知られていま す。ガードロックが取り除かれた場 合、それらは投げる前に置 かれ ていた場所に置き換えられ、 相手のストーンは、ゲームから取 り除かれ、リプレイすることができ ません。このルールは4ロックル ールまたはフリーガードゾ ーンルールとして知られています。");
		koreanStrings.Add ("경기장지역은 \"하우스\"경계외에 허그 라인과 \"하우스\" 중심의 라인 사이에 있는 곳은 \"자유 보호 지역\"이라고 한다. \"자유 보호 지역\"의 규칙은 (모든 팀의 둘 돌로) 제일 4개의 돌을 던지기 하는 동안에 모든 \"끝\"에서 유효된다. 즉, 자유 보호 지역에 있는(하수스 경계를 먼지지 않은 것) 돌을 상대팀의 돌로 칠 수 없는다. 이 지역에 있는 이 돌을 제거하면 이 돌을 정위치에 돌려주고 게임이 취소된다. 끝에 다섯째 돌을 할 때에 자유 보호 지역의 규칙이 취소된다.");
		portugalStrings.Add ("A zona da pista do jogo entre a linha de contagem (hog line) e linha do centro da «casa» (sem considerar as suas fronteiras) chama-se a zona de guarda livre. A regra da zona de guarda livre é válida em cada end durante o lançamento das 4 primeiras pedras (duas primeiras pedras de cada equipe). Isso significa que as pedras localizadas dentro da zona de guarda livre não poderão ser removidas da pista pelas pedras dos adversários. Caso estas pedras sejam retiradas, o lançamento é anulado e elas voltam para as suas posições originais. Quando a quinta pedra do end for lançada, a regra de guarda livre perde a sua validez. ");

		// Entry 60, StringEtalon.BuyFullGameMessage, an offer of the complete version together
		// with a free month of multiplayer. Unlike entry 61, it states no price.
		englishStrings.Add ("You can buy a complete version, which includes playing with your computer with no limitations. You will have the whole month of multiplayer FREE of charge!");
		russianStrings.Add ("Вы можете приобрести полную версию, которая включает в себя игру без ограничений с компьютером и целый месяц сетевой игры БЕСПЛАТНО!");
		frenchStrings.Add ("Vous pouvez acheter la version complète qui inclut le jeu avec l’ordinateur sans restrictions et un mois entier de jeu en réseau GRATUIT!");
		italianStrings.Add ("Puoi acquistare la versione completa che include il gioco senza limiti con il computer e un mese intero di gioco GRATUITO in rete!");
		germanStrings.Add ("Sie können eine Vollversion des Spiels einkaufen. Diese schließt das unbegrenzte Spiel mit dem PC und das KOSTENLOSE Netzwerkspiel für ganzen Monat ein.");
		spanishStrings.Add ("¡Puede comprar la versión completa con la cual podrá jugar sin limitaciones con el ordenador y tendrá todo un mes de multijugador GRATIS!");
		chineseStrings.Add ("您可以购买一个完整版本，这样您就可以和电脑进行无限制游戏了。您将有一整月的免费多人游戏时间。");
		japanStrings.Add ("一ヶ月の無料オンラインマルチプレイゲームを含むフルバージョンを購入することができます！");
		koreanStrings.Add ("제한이 없는 컴퓨터에 의한 게임 및 1개월간의 무료 온라인게임을 포함한 풀버전을 구입하실 수 있습니다. ");
		portugalStrings.Add ("Você pode comprar a versão completa que permite jogar contra o computador sem limites e um mês na rede SEM PAGAR NADA!");

		// Entry 61, StringEtalon.TrialGameMessage. The complete-version price is written in four
		// forms: $4.99 in seven languages, 4.99 followed by the currency word in Chinese, 4.99$ in
		// Japanese and $4,99 in Korean. The seven versions with \n break before the free-month
		// sentence; Chinese, Japanese and Korean do not break.
		englishStrings.Add ("In order to play with no limitations, buy the complete version of the game, paying only $4.99\nIf you buy the game just now, you will have one month of multiplayer FREE of charge!");
		russianStrings.Add ("Играйте без ограничений в полной версии игры всего за $4.99\nКупите игру сейчас и получите  БЕСПЛАТНО целый месяц сетевой игры!");
		frenchStrings.Add ("Pour jouer sans restrictions, acheter la version complète juste pour $4.99\nSi vous achetez notre jeu maintenant, vous recevez GRATUITEMENT encore un mois entier de jeu en réseau !");
		italianStrings.Add ("Per giocare senza limiti acquista la versione completa a soli $4.99\nSe compri il nostro gioco in questo momento, avrai GRATUITAMENTE in più un mese di gioco in rete!");
		germanStrings.Add ("Um frei zu spielen, kaufen Sie die Vollversion des Spiels für $4.99 ein\nWenn Sie unser Spiel jetzt einkaufen, erhalten Sie auch das KOSTENLOSE Netzwerkspiel für ganzen Monat!");
		spanishStrings.Add ("Para jugar sin limitaciones compre la versión completa del juego sólo por $4.99\n¡Si compra nuestro juego ahora mismo, recibirá GRATUITAMENTE un mes de multijugador!");
		chineseStrings.Add ("为了进行无限制游戏，您可以购买完整版本，只需4.99美元。如果您立即购买，您将有一个月免费多人游戏时间。");
		japanStrings.Add ("フルバージョンは4.99$で購入可能です。今すぐゲームを購入する場合は、一ヶ月間の無料オンラインマルチプレイをプレゼントします！");
		koreanStrings.Add ("제한없이 게임하실 수 있도록 풀버전을 $4,99로 구입해 보십시오. 본 게임을 즉시 구입하신다면 1개월간 온라인게임을 무료 하실 수 있겠습니다.");
		portugalStrings.Add ("Para o jogo ilimitado compre a versão completa somente por $4.99.\nSe você comprar nosso jogo agora mesmo, você receberá um mês na rede GRATUITAMENTE!");
		
		// Entry 62, StringEtalon.BuyFullGameButton, the caption for buying the complete version,
		// much shorter than entries 60 and 61.
		englishStrings.Add ("Buy the complete version");
		russianStrings.Add ("Приобрести полную версию");
		frenchStrings.Add ("Acheter la version complète");
		italianStrings.Add ("Acquistare la versione completa");
		germanStrings.Add ("Die Vollversion einkaufen");
		spanishStrings.Add ("Comprar la versión completa");
		chineseStrings.Add ("购买完整版本");
		japanStrings.Add ("フルバージョンの購入");
		koreanStrings.Add ("풀버전 구입");
		portugalStrings.Add ("Comprar a versão completa");

		// Entry 63, StringEtalon.TiedSubscription. It explains that the multiplayer subscription
		// is bound to the player's Facebook account and can be restored on another device by
		// logging in there.
		englishStrings.Add ("Your Multiplayer subscription will be tied to your Facebook account, so you'll be able to use it on more than one device. Just log in with your Facebook account to restore the subscription on another device.");
		russianStrings.Add ("Подписка на сетевую игру будет привязана к Вашему Facebook аккаунту. Просто залогиньтесь в игре под своим Facebook аккаунтом на другом устройстсве, и Ваша подписка будет восстановлена на нем.");
		frenchStrings.Add ("L'abonnement au jeu en réseau sera associé à votre compte Facebook. Juste log in dans le jeu avec votre compte Facebook sur  un autre dispositif, et votre abonnement sera restauré sur celui-ci.");
		italianStrings.Add ("L'iscrizione al gioco in  rete sarà collegata al suo account di Facebook. Basta entrare nel gioco sotto il proprio account di Facebook su un altro dispositivo, e la sua iscrizione sarà recuperata su tale dispositivo.");
		germanStrings.Add ("Ihre Netzwerkspiel Abonnement wird Ihrem Facebook-Konto verknüpft werden, so dass Sie in der Lage sein, um es auf mehr als ein Gerät verwenden. Melden Sie sich einfach mit Ihren Facebook-Account ein, um das Abonnement auf einem anderen Gerät wiederherzustellen.");
		spanishStrings.Add ("La suscripción para el juego de red se vinculará a su cuenta de Facebook. Simplemente entre en el juego con su cuenta de usuario de Facebook en otro dispositivo, y su suscripción se restablecerá en él.");
		chineseStrings.Add ("您的游戏订购将绑定在您的Facebook账号上，所以您可以在多个设备中使用它。只要在另一个设备中注册您的Facebook账号就可以恢复订购。");
		japanStrings.Add ("オンラインマルチプレイの購入はFacebookアカウントに接続します。他のデバイスでFacebookアカウントを利用するにはログインしたら、購入は更新します。");
		koreanStrings.Add ("온라인게임 이용권은 귀하의 페이스북 계정과 연결이 되겠습니다. 자신의 페이스북 계정을 이용하셔서 다른 장치에서 로그인을 하시면 귀하의 이용권은 해당 장치에서 복구되겠습니다.");
		portugalStrings.Add ("Sua assinatura do jogo de rede será vinculada à sua conta do Facebook. Você só precisa entrar no jogo usando o nome de usuário e senha da sua conta do Facebook em qualquer outro dispositivo, e sua assunatura será restaurada.");

		// Entry 64, StringEtalon.SubscriptionRestored, two sentences: a subscription linked to the
		// account was found, and it has been restored.
		englishStrings.Add ("You have a subscription linked to your Facebook account. Your subscription has been restored!");
		russianStrings.Add ("У вас есть подписка, связанная с вашим аккаунтом Facebook. Ваша подписка была восстановлена!");
		frenchStrings.Add ("Vous avez un abonnement associé à votre compte Facebook. Votre abonnement a été restauré!");
		italianStrings.Add ("Ha un'iscrizione connessa al suo account di Facebook. La sua iscrizione è stata recuperata!");
		germanStrings.Add ("Sie haben ein Abonnement in Verbindung mit Ihrem Facebook-Konto. Ihr Abonnement wurde restauriert!");
		spanishStrings.Add ("Tiene una suscripción relacionada con su cuenta de Facebook. ¡Su suscripción fue restablecida!");
		chineseStrings.Add ("您有一个订购连接到您的Facebook账号。您的订购已经恢复。");
		japanStrings.Add ("Facebookアカウントに接続する購入があります。購入が更新しました。");
		koreanStrings.Add ("귀하의 페이스북 계정과 연결되는 이용권이 있음을 알려 드립니다. 귀하의 이용권은 복구가 되었습니다. ");
		portugalStrings.Add ("Você possui uma assinatura vinculada à sua conta do Facebook. Sua assinatura foi restaurada com sucesso!");

		// Entry 65, StringEtalon.CongratulationsMessageWeek. Only the English text contains a \n,
		// with a space on each side, after its first word; the other nine are a single line.
		englishStrings.Add ("Congratulations! \n Now you can play the Curling3D mutliplayer version with your friends, absolutely FREE. The term of a multiplayer time is one week!");
		russianStrings.Add ("Поздравляем! Теперь вы можете совершенно БЕСПЛАТНО играть в сетевую версию Curling3D со своими друзьями. Срок пробной версии одна неделя!");
		frenchStrings.Add ("Félicitations ! Maintenant vous pouvez jouer absolument GRATUITEMENT à l’Curling3D version réseau avec vos amis. La version d’essai expire dans une semaine!");
		italianStrings.Add ("Congratulazioni! Adesso puoi giocare in modo totalmente GRATUITO nella versione in rete di Curling3D con i tuoi amici. Il periodo di versione di prova è di un mese!");
		germanStrings.Add ("Hurra! Jetzt können Sie mit ihren Freunden im Curling3D-Netzwerkspiel KOSTENLOS spielen! Eine Testzeit beträgt eine Woche!");
		spanishStrings.Add ("¡Felicidades! Ahora puede jugar totalmente GRATIS a la versión de multijugador de Curling3D con sus amigos. ¡El plazo de la versión de prueba es de una semana!");
		chineseStrings.Add ("恭喜！现在您可以和您的好友进行Curling3D多人版本游戏了，完全免费的。测试时间为一周！");
		japanStrings.Add ("ようこそ！これからオンライン版の「Curling3D」を友達と一緒に遊ぶことができます。無料期間は一週間です！");
		koreanStrings.Add ("축하합니다! 앞으로 친구들과 같이 Curling3D 게임의 온라인 버전을 무료 하실 수 있겠습니다. 시험판 버전의 사용기간은 1주입니다. ");
		portugalStrings.Add ("Parabéns! Agora você poderá jogar Curling3D na rede com seus amigos GRATUITAMENTE.  Versão experimental está disponível por uma semana!");

		// Entry 66, StringEtalon.HaveSubscription. The German, Japanese, Korean and Portuguese
		// texts stop before their sentence is complete. The words that finish them are stored at
		// entry 73 (HaveSubscriptionEndOfPhrase).
		englishStrings.Add ("Your Multiplayer subscription is tied to your Facebook account");
		russianStrings.Add ("Текущая подписка на сетевую игру связана с вашим Facebook аккаунтом");
		frenchStrings.Add ("L'abonnement courant au jeu en réseau est associé à votre compte Facebook");
		italianStrings.Add ("L'iscrizione corrente al gioco in rete è connessa al suo account di Facebook");
		germanStrings.Add ("Ihre Netzwerkspiel Abonnements Ihrem Facebook-Konto");
		spanishStrings.Add ("La suscripción actual para el juego de red está relacionada con su cuenta de Facebook");
		chineseStrings.Add ("您的游戏订购绑定在您的Facebook账号");
		japanStrings.Add ("現在のオンラインマルチプレイの購入はFacebookアカウント");
		koreanStrings.Add ("현 온라인게임 이용권은 귀하의 페이스북 계정");
		portugalStrings.Add ("A assinatura atual do jogo de rede é vinculada à sua conta");
		
		// Entry 67, StringEtalon.SubscriptionExpirationDate, a lead-in that ends where a date
		// would follow. Korean ends with a space and a colon, while the other nine end with no
		// punctuation.
		englishStrings.Add ("The subscription expiration date is");
		russianStrings.Add ("Подписка заканчивается");
		frenchStrings.Add ("Abonnement expire");
		italianStrings.Add ("L'iscrizione scade il");
		germanStrings.Add ("Das Abonnement Verfallsdatum");
		spanishStrings.Add ("La suscripción finaliza el");
		chineseStrings.Add ("订购有效期是");
		japanStrings.Add ("サブスクリプションの有効期限が");
		koreanStrings.Add ("이용권 만료일 :");
		portugalStrings.Add ("Sua assinatura expira em");

		// Entry 68, StringEtalon.AccountRestoreLabel, a one-sentence instruction to use the
		// current account to restore the subscription.
		englishStrings.Add ("Use this Facebook account to restore the subscription.");
		russianStrings.Add ("Используйте этот аккаунт для восстановления подписки.");
		frenchStrings.Add ("Utilisez ce compte pour restaurer l'abonnement.");
		italianStrings.Add ("Usi questo account per recuperare l'iscrizione.");
		germanStrings.Add ("Verwenden Sie diese Facebook-Account ein, um das Abonnement wiederherzustellen.");
		spanishStrings.Add ("Use esta cuenta para restablecer la suscripción.");
		chineseStrings.Add ("使用这个Facebook账号恢复订购。");
		japanStrings.Add ("このアカウントを利用したら、購入が更新します。");
		koreanStrings.Add ("본 계정을 이용권 복구를 위하여 이용해 주시길 바랍니다.");
		portugalStrings.Add ("Use-a para restaurar sua assinatura.");

		// Entry 69, StringEtalon.TrialExpirationDate, the trial counterpart of entry 67 and built
		// the same way: a lead-in ending before the date, with a colon only in Korean.
		englishStrings.Add ("The Multiplayer expiration date is");
		russianStrings.Add ("Пробный период заканчивается");
		frenchStrings.Add ("Période d'essai expire");
		italianStrings.Add ("Il periodo di prova scade il");
		germanStrings.Add ("Der Ablauf des Testzeitraums");
		spanishStrings.Add ("El periodo de prueba finaliza el");
		chineseStrings.Add ("试用有效期是");
		japanStrings.Add ("試用期間の有効期限が");
		koreanStrings.Add ("시험기간 만료일 :");
		portugalStrings.Add ("O período experimental expira em");

		// Entry 70, StringEtalon.NeedFacebookLoginLabel, telling the player that taking part in
		// the network game requires logging in with a Facebook account.
		englishStrings.Add ("To participate in the multiplayer game, you need to log in with your Facebook account.");
		russianStrings.Add ("Чтобы принять участие в сетевой игре, Вам необходимо залогиниться под своим Facebook аккаунтом.");
		frenchStrings.Add ("Pour participer au jeu en réseau, il vous faut log in avec votre compte Facebook.");
		italianStrings.Add ("Per partecipare al gioco in rete deve entrare sotto il suo account di Facebook.");
		germanStrings.Add ("Um im Netzwerkspiel teilnehmen, müssen Sie sich mit Ihrem Facebook-Konto.");
		spanishStrings.Add ("Para participar en el juego de red, debe entrar con su cuenta de Facebook.");
		chineseStrings.Add ("您需要注册您的Facebook账号来参加这款游戏。");
		japanStrings.Add ("オンラインマルチプレイを始めると、Facebookアカウントを利用するにはログインしてください。");
		koreanStrings.Add ("온라인게임에서 참여하시려면 자신의 페이스북 계정으로 로그인을 해 주시길 바랍니다.");
		portugalStrings.Add ("Para jogar na rede, entre usando sua conta do Facebook.");
		
		// Entry 71, StringEtalon.CanContinuePlayTrial, the only text here with tokens. #HH, #MM
		// and #SS appear once each in all ten versions, so replacing them by name works in every
		// language. Most versions separate them with colons; Korean puts a unit word after each
		// instead. Example: substituting 01, 05 and 09 turns the English text into a sentence
		// ending in 01:05:09.
		englishStrings.Add ("You will be able to continue playing in #HH:#MM:#SS");
		russianStrings.Add ("Вы сможете продолжить играть через #HH:#MM:#SS");
		frenchStrings.Add ("Vous pourrez continuer à jouer dans #HH:#MM:#SS");
		italianStrings.Add ("Potrà continuare a giocare tra #HH:#MM:#SS");
		germanStrings.Add ("Sie können das Spiel in #HH:#MM:#SS fortsetzen.");
		spanishStrings.Add ("Usted podrá continuar el juego dentro de #HH:#MM:#SS");
		chineseStrings.Add ("您可以在#HH:#MM:#SS继续进行游戏");
		japanStrings.Add ("ゲームを再開することができます#HH:#MM:#SS");
		koreanStrings.Add ("#HH시간#MM분#SS초 경과 후 게임을 계속해서 하실 수 있겠습니다.");
		portugalStrings.Add ("Você poderá continuar o jogo em #HH:#MM:#SS");
		
		// Entry 72, StringEtalon.WouldExtendSubscription, the renewal form of entry 46, with the
		// same one-month term and price written into the text. Chinese and Portuguese again keep
		// the whole text on one line.
		englishStrings.Add ("Do you want to renew the multiplayer subscription?\nThe term of subscription is one month, $0.99");
		russianStrings.Add ("Хотите продлить подписку на сетевую игру?\nСрок подписки - один месяц. Стоимость $0.99");
		frenchStrings.Add ("Voulez-vous prolonger l'abonnement au jeu en réseau ?\nPériode d'abonnement est de 1 mois. Prix : $0.99");
		italianStrings.Add ("Vuole prolungare l'iscrizione al gioco in rete?\nL'iscrizione è valida per un mese. Il costo è di $0.99");
		germanStrings.Add ("Sie können den Erhalt von Informationen über Netzwerkspiel aktivieren.\nLaufzeit Multiplayer 1 Monat. Die Kosten betragen 0,99 $");
		spanishStrings.Add ("¿Desea prolongar la suscripción para el juego de red?\nEl plazo de suscripción es de un mes. Precio $0.99");
		chineseStrings.Add ("您是否想要继续这款多人游戏的订购？订购一个月费用是0.99美元");
		japanStrings.Add ("オンラインマルチプレイ時間が延ばしたいですか。\n１ヵ月の購入価格は$0.99です。");
		koreanStrings.Add ("이용권을 연장하시겠습니까?\n이용권의 유효기간은 1달입니다. 이용권 가격은 $0,99입니다.");
		portugalStrings.Add ("Você gostaria de renovar a assinatura mensal do jogo de rede por apenas $0,99?");

		// Entry 73, StringEtalon.HaveSubscriptionEndOfPhrase. English, Russian, French, Italian,
		// Spanish and Chinese store string.Empty here, and the other four store the closing words
		// of their entry-66 sentence. The empty entries must still be added so that entries 74
		// onward keep the same index in every list.
		englishStrings.Add (string.Empty);
		russianStrings.Add (string.Empty);
		frenchStrings.Add (string.Empty);
		italianStrings.Add (string.Empty);
		germanStrings.Add ("gebunden");
		spanishStrings.Add (string.Empty);
		chineseStrings.Add (string.Empty);
		japanStrings.Add ("に接続します。");
		koreanStrings.Add ("과 연결이 되겠습니다");
		portugalStrings.Add ("do Facebook");

		// Entry 74, StringEtalon.MultiplayerPromoMessageWeek, the one-week promotion naming both
		// friends from social networks and random network opponents. The English and Korean texts
		// end with a space, which is stored as part of the string.
		englishStrings.Add ("We would like to draw your attention to a multiplayer version. Play with your friends from the social networks or with random opponents in the network! The term of a multiplayer time is one week! ");
		russianStrings.Add ("Мы хотим предложить Вашему вниманию сетевую версию. Играйте со своими друзьями из соцсетей или со случайным соперником по сети! Срок пробной версии одна неделя!");
		frenchStrings.Add ("Nous vous offrons la version réseau. Jouez avec vos amis de réseaux sociaux ou avec un adversaire aléatoire en réseau ! La version d’essai expire dans une semaine !");
		italianStrings.Add ("Vorremmo offrire alla vostra attenzione il gioco in rete. Gioca con i tuoi amici dei social networks oppure con un avversario causale in rete! Il periodo di versione di prova è di un mese!");
		germanStrings.Add ("Wir möchten Ihnen ein Netzwerkspiel anbieten. Spielen Sie mit Ihren Freunden aus sozialen Netzwerken oder mit einem zufälligen Netzwerkgegner! Eine Testzeit beträgt eine Woche!");
		spanishStrings.Add ("Queremos ofrecer a su atención la versión de multijugador. ¡Juegue con sus amigos de las redes sociales o con adversarios aleatorios en la red! ¡El plazo de la versión de prueba es de una semana!");
		chineseStrings.Add ("我们非常愿意得到您对多人版本的关注。与您的社交网络好友或者网络随机对手进行游戏。测试时间为一周！");
		japanStrings.Add ("オンライン版のゲームを差し上げます。ソーシャルネットワークの友達や、様々な相手とネット上で遊ぼう！無料期間は一週間です！");
		koreanStrings.Add ("온라인 버전을 제안해 드리고 싶습니다 . 소셜 네트워크 서비스에서의 자신의 친구 또는 네트워크상 우연한 경쟁자와 게임을 해보십시오! 시험판 버전의 사용기간은 1주입니다. ");
		portugalStrings.Add ("Gostaríamos de apresentar a versão de rede. Jogue com seus amigos das redes sociais ou com um adversário aleatório na rede! Versão experimental está disponível por uma semana!");

		// Entry 75, StringEtalon.RestoringPurchases. Every alphabetic version and the Chinese one
		// are short questions, while the Japanese one is a statement.
		englishStrings.Add ("Already Paid?");
		russianStrings.Add ("Уже оплачено?");
		frenchStrings.Add ("Déjà payé ?");
		italianStrings.Add ("Hai già pagato?");
		germanStrings.Add ("Schon bezahlt?");
		spanishStrings.Add ("¿Has pagado ya?");
		chineseStrings.Add ("己经支付过 ?");
		japanStrings.Add ("購入したアイテムを復元しています");
		koreanStrings.Add ("이미 결제 하셨습니까?");
		portugalStrings.Add ("Você já pagou?");

		// Entry 76, StringEtalon.NoPurchasedItems, a one-sentence notice that there are no
		// purchased items.
		englishStrings.Add ("No purchased items.");
		russianStrings.Add ("У вас нет еще покупок.");
		frenchStrings.Add ("Aucun article acheté");
		italianStrings.Add ("Non ci sono acquisti.");
		germanStrings.Add ("Du hast noch keine Käufe.");
		spanishStrings.Add ("Usted no tiene compás, todavía.");
		chineseStrings.Add ("无购买物品。");
		japanStrings.Add ("購入したアイテムがありません");
		koreanStrings.Add ("구입한 것은 없습니다.");
		portugalStrings.Add ("Você não possui itens comprados.");
		
		// Entry 77, StringEtalon.ExitQuestion, a general question about exiting. It is separate
		// from entry 4, which also mentions stopping the game.
		englishStrings.Add ("Are you sure you wish to exit?");
		russianStrings.Add ("Хотите выйти, вы уверены?");
		frenchStrings.Add ("Êtes-vous sûr de vouloir quitter le jeu ?");
		italianStrings.Add ("Sei sicuro di voler uscire?");
		germanStrings.Add ("Wollen Sie das Spiel beenden? Sind Sie sicher?");
		spanishStrings.Add ("¿Está seguro de que quiere salir?");
		chineseStrings.Add ("您确定要退出吗？");
		japanStrings.Add ("ゲームを終了しますか？");
		koreanStrings.Add ("끝내시겠습니까?");
		portugalStrings.Add ("Você tem certeza de que deseja sair?");

		// Entry 78, StringEtalon.PurchasingError, the last block:
		// (int)StringEtalon.PurchasingError is 78, so after loading each list holds 79 entries,
		// indices 0 to 78. A new message belongs after this block, with a new enum member declared
		// after PurchasingError.
		englishStrings.Add ("Purchasing error. Please try again later.");
		russianStrings.Add ("Сбой совершения покупки. Пожалуйста попробуйте позже.");
		frenchStrings.Add ("Erreur d’achat, veuillez réessayer plus tard.");
		italianStrings.Add ("Errore d'acquisto. Per favore riprova più tardi.");
		germanStrings.Add ("Kauffehler. Versuche bitte nochmal später.");
		spanishStrings.Add ("Error al realizar la compra. Por favor, inténtelo más tarde.");
		chineseStrings.Add ("无法完成您的购买。请稍后再试。");
		japanStrings.Add ("購入エラーです。後でもう一度やり直してください。");
		koreanStrings.Add ("구입이 잘못되었습니다. 잠시 후에 다시 해보세요.");
		portugalStrings.Add ("Falha no processo de compra. Por favor, tente novamente mais tarde.");
	}

	/// <summary>
	/// Names each message by its position. Members take consecutive values from 0 in declaration
	/// order, matching the order of the blocks in LoadStringToMemory, so
	/// (int)StringEtalon.ExitQuestion is 77 and selects the exit question in every list.
	/// Reordering, inserting or removing a member without the same change to the blocks makes every
	/// later member select a different message.
	/// </summary>
	public enum StringEtalon
	{
		/// <summary>
		/// The explicit 0 anchors the sequence; each following member is one higher than the one
		/// before, ending at PurchasingError with value 78.
		/// </summary>
		MultiplayerButton = 0,
		Connecting,
		InvitationDecline,
		NetworkError,
		LeaveGame,
		FindOpponent,
		Accept,
		Decline,
		InvitePopUpLabel,
		WaitingOpponent,
		NoFriendsWithApp,
		InviteForGameButton,
		TryButton,
		RandomRival,
		ContinueButton,
		FirstRubricName,
		PlayButtonInList,
		InviteButtonInList,
		SavedGamesRubric,
		VictoriesLabel,
		DefeatsLabel,
		StatisticsLabel,
		DeleteGameConfirm,
		DeleteButton,
		DeletingInProgress,
		EndsLabel,
		StonesLabel,
		CreatingGameLabel,
		TimeIsUpMessage,
		YouTurnMessage,
		SaveGameConfirm,
		SaveGameOnLeaveOpponentConfirm,
		OpponentLeaveMessage,
		SavingGameInProgress,
		UpdatingGameInfo,
		ConnectionLostMessage,
		SaveLabelInSaveDialog,
		LastSaveDateLabel,
		SaveButton,
		CancelButton,
		GameNotFoundOnOpponent,
		OkButton,
		BuyButton,
		CongratulationsMessage,
		TrialTimeIsUp,
		SubscriptionTimeIsUp,
		BuyMultiplayerMessage,
		MultiplayerPromoMessage,
		SecondRubricName,
		/// <summary>
		/// Value 49, followed by FacebookWallMessage2 at 50; both texts are written as messages
		/// about the game, not as interface labels.
		/// </summary>
		FacebookWallMessage,
		FacebookWallMessage2,
		PurchasingLabel,
		EndsPlayedLabel,
		ResumeGameMessage,
		PurposeHeader,
		PurposeDescription,
		RulesHeader,
		RulesDescription,
		GuardZoneHeader,
		GuardZoneDescription,
		BuyFullGameMessage,
		TrialGameMessage,
		BuyFullGameButton,
		TiedSubscription,
		SubscriptionRestored,
		CongratulationsMessageWeek,
		HaveSubscription,
		SubscriptionExpirationDate,
		AccountRestoreLabel,
		TrialExpirationDate,
		NeedFacebookLoginLabel,
		/// <summary>
		/// Value 71, the one message whose texts carry the #HH, #MM and #SS tokens.
		/// </summary>
		CanContinuePlayTrial,
		WouldExtendSubscription,
		/// <summary>
		/// Value 73. In six languages its text is string.Empty; the position still exists in every
		/// list.
		/// </summary>
		HaveSubscriptionEndOfPhrase,
		MultiplayerPromoMessageWeek,
		RestoringPurchases,
		NoPurchasedItems,
		ExitQuestion,
		/// <summary>
		/// Last member, value 78. C# allows the trailing comma, so a new member can go after it,
		/// matched by a new block at the end of LoadStringToMemory.
		/// </summary>
		PurchasingError,
	}
}
