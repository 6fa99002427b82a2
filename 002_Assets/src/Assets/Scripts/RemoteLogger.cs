using System;
using UnityEngine;
using System.Collections;
using System.IO;

//Реализация логгирования и сбора диагностической информации на удаленную гугл-таблицу.
//Поддерживает создание новой гугл-таблицы для сеанса игры а также совместное использование одной таблицы.
//Если нужна альтернативаня тблица это можно изменить в полях клаасса для другого устойройства
public class RemoteLogger : MonoBehaviour {

	//Основные настройки, описание параметров в формате:
	//loger_new_url - скрипта для создания таблицы
	//loger_log_url - скрипт для записи в таблицу
	//loger_attributes_url - скрипт для чтения параметра из таблицы
	//	диагностические параметры: база	|	0:Номер в таблице
	//									|	1:Дата записи
	//									|	2:Текущее время игры
	//									|	3:Платформа
	//									|	4:Тип лога
	//									|	5:Сообщение
	//									|	6:Трейс	
	//									|	7:Время выполнения
	//	!!	Важно дать юнитаз разрешение на выполение http-запросов в билде (Player Settings - Release Version - Internet Access)

	private static bool is_use_new_table = true;
	public static string tbl_url = "https://script.google.com/macros/s/TABLE_SCRIPT_ID/exec";
	public static string log_url = "https://script.google.com/macros/s/LOG_SCRIPT_ID/exec";
	public static string read_url = "https://script.google.com/macros/s/READ_SCRIPT_ID/exec";

	private static bool is_use_remotelog;
	private static string tbl_id = string.Empty;
	private static bool is_initiated = false;
	
	#region Взаимодействие со скриптом логгирования: инициализация, обслуживание очереди логов, управление работой логгирования

	public static RemoteLogger w;
	void Awake(){
		DontDestroyOnLoad (this.gameObject);
	}

	//Инициализация слжебного объекта, создает новую таблицу
	public static bool is_table_preparing = false;
	/// <summary>
	/// Acts only on the first call. In the editor remote logging is always off and nothing is
	/// created.
	/// </summary>
	public static void initialize(){
		if(is_initiated) return;

		if(Application.isEditor){
			is_use_remotelog = false;
		}

		if(is_use_remotelog){
			GameObject logger = new GameObject("RemoteLog");	
			w = logger.AddComponent<RemoteLogger>();
		
			logs = new string[40];
			logs_p = new string[40];
			logs_pa = new string[40];
			logs_pb = new string[40];
			logs_pc = new string[40];
			logs_pd = new string[40];
			lg_n = 0;
			lg_timer = 0;
			
			if(is_use_new_table){
				// Until the table id arrives, is_table_preparing holds back the timed sends in
				// Update.
				w.StartCoroutine(w.getTable(tbl_url+"?sys="+UrlEncode(Application.platform.ToString()+" | OS:"+SystemInfo.operatingSystem+" dev:"+ SystemInfo.deviceModel +" "+ SystemInfo.deviceType+" "+SystemInfo.deviceName )) );
				is_table_preparing = true;
			}else
			{
				is_table_preparing = false;
			}
			
			lcnt = 0;
		}

		is_initiated = true;
	}
	private IEnumerator getTable(string t_url)
	{
		WWW stringWWW = new WWW(t_url);
		yield return stringWWW;

		if(stringWWW.error == null)
		{
			tbl_id = stringWWW.text;
			Debug.Log("get googletable id("+tbl_id+"), need save: "+lcnt);
			
			// An empty reply turns remote logging off.
			if(tbl_id.Length == 0){
				is_use_remotelog = false;
			}
		}else
		{
			Debug.Log("stringWWW error: "+stringWWW.error);
		}
		stringWWW.Dispose();

		// Cleared after both success and error, so queued logs go out either way. After an error
		// they go without snm.
		is_table_preparing = false;
	}

	/// <summary>
	/// Space becomes '+' and other unlisted characters become %xx of the char code. Example: "a b!"
	/// becomes "a+b%21". The cap is checked after each write, so the output can pass 470 slightly
	/// before the length suffix is added.
	/// </summary>
	public static string UrlEncode(string instring)
	{
		StringReader sr = new StringReader(instring);
		StringWriter sw = new StringWriter();

		int count = sr.Read();
		int max = 470;
		int i=0;
		while (count != -1 && i<max) //skip symbols
		{
			if ((count >= 48 && count <= 57) || 
			    (count >= "??"[0] && count <= "??"[0]) || 
			    (count >= 65 && count <= 90) || 
			    (count >= 97 && count <= 122))
			{
				sw.Write((char)count);
			}
			else if (count == 32)
			{
				sw.Write("+");
			}
			else
			{
				sw.Write("%{0:x2}", count);
			}
			count = sr.Read();
			i = sw.ToString().Length;
		}

		string res = sw.ToString();
		if(i>=max)
			res+=".....["+instring.Length+"chrs]";

		return res;
	}



	//Форматирует трейс
	private static string StackReformat(string stk){
		string n_stk = string.Empty;
		bool is_skip = false;
		for (int i = 0; i < stk.Length; i++) {
			if(stk[i]!='\n'){
				if(is_skip){
					if(stk[i]==':')
					{
						for (;stk[i]!=')'; i++) {
							n_stk+=stk[i];
						}
						is_skip=false;
					}
				}else
				{
					if(stk[i]==' ' && stk[i+1]=='(' && stk[i+2]=='a' && stk[i+3]=='t'){
						is_skip=true;
					}else
						n_stk+=stk[i];

				}
			}else
			{
				n_stk+=" < ";
			}
		}
		return n_stk;
	}
	private void MakeLog(string logString, string stackTrace, LogType type){

		if(lg_n<logs.Length){
			logs_p[lg_n] = UrlEncode(type.ToString());
			logs_pa[lg_n] = string.Empty+lcnt;
			logs_pb[lg_n] = UrlEncode(logString);
			logs_pc[lg_n] = is_tracescript?UrlEncode(StackReformat(stackTrace)):string.Empty;
			// The first queued entry sets a 1 s timer, so a batch goes out within about a second.
			if(lg_n==0){ lg_timer = 1; }
			lg_n++;
			// A full buffer, an error or an exception flushes at once.
			if(lg_n==logs.Length || type==LogType.Error ||type==LogType.Exception)
				SendLog();
		}
		
		// Counts every message, sent or not. The value travels as pa.
		lcnt++;
	}

	//формат сообщения для записи в гугл-таблицу:
	//1	| scnt - количество записей
	//n	| pX - данные записи
	//n	| pXa - доп. данне 1
	//n	| pXb - доп. данне 2
	//n	| pXc - доп. данне 3
	//snm - название/идентификатор таблицы
	private void SendLog(){
		if(lg_n>0){
			string url = string.Empty;
			int l=0;

			int csz = 0;
			int i = 0;
			while(i<lg_n && l+csz<2000)
			{
				
				url+="&p"+i+"="+logs_p[i];
				url+="&pa"+i+"="+logs_pa[i];
				url+="&pb"+i+"="+logs_pb[i];
				url+="&pc"+i+"="+logs_pc[i];
				i++;
		
				l = (log_url+"?scnt="+(i)+url).Length;
				
				csz = (i<lg_n)?("&p"+i+"="+logs_p[i]+"&pa"+i+"="+logs_pa[i]+"&pb"+i+"="+logs_pb[i]+"&pc"+i+"="+logs_pc[i]).Length:0;
			}
			url = log_url+"?scnt="+i+url;
			
			// The table name is added only once the id is known.
			if(is_use_new_table && !is_table_preparing){
				url+="&snm="+tbl_id;
			}
			
			WWW stringWWW = new WWW(url);
			StartCoroutine( WaitForRequest(stringWWW));

			if(i<lg_n){
				// The unsent tail moves to the front and is sent by the recursive call, so one
				// call empties the queue.
				for (int j = 0; j < lg_n-i; j++) {
					logs[j] = logs[i+j];
					logs_p[j] = logs_p[i+j];
					logs_pa[j] = logs_pa[i+j];
					logs_pb[j] = logs_pb[i+j];
					logs_pc[j] = logs_pc[i+j];
					logs_pd[j] = logs_pd[i+j];
				}
				lg_n -= i;
				SendLog();
			}else
				lg_n = 0;

			lg_timer = 0;


		}
	}
	
	/// <summary>
	/// Keeps the request alive until it finishes. The reply is ignored.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www){
		yield return www;
	}
	
	private void Update(){
		lg_timer -= Time.deltaTime;
		if(lg_timer<=0 && lg_n>0 && !is_table_preparing){
			SendLog();
		}
	}
	

	private bool is_tracescript = true;
	public static int lcnt;
	private void OnEnable(){
		if(is_use_remotelog){
			// RegisterLogCallback holds a single handler, so this replaces any other. OnDisable
			// clears it with null.
			Application.RegisterLogCallback(HandleLog);
			Debug.Log("logging redirected to the net");
		}
	}
	private void OnDisable() { 
		// Remove callback when object goes out of scope
		Application.RegisterLogCallback(null);
	}

	//Перехватчик сообщений
	private void HandleLog(string logString, string stackTrace, LogType type) {
		MakeLog(logString, stackTrace, type);
	}
	
	public static string[] logs;
	public static string[] logs_p;
	public static string[] logs_pa;
	public static string[] logs_pb;
	public static string[] logs_pc;
	public static string[] logs_pd;
	public static int lg_n;
	public static float lg_timer;
	//конец работы с логгером

	#endregion

	#region Чтение данных из таблицы

	public static RemoteLogger rprm;
	private static rpReceiver rp_ret;
	//запрашивает параметры из таблицы
	public static void read_attributes(rpReceiver rt){
		rp_ret = rt;  
		// The random values make each request URL different.
		string gurl = read_url+"?p="+UnityEngine.Random.value+"&q="+UnityEngine.Random.value;
		
		Debug.Log("run "+gurl);
		
		// Each read gets its own object. rp_ret and rprm are static, so overlapping reads
		// overwrite each other's.
		GameObject logger = new GameObject("RemoteRead");	
		rprm = logger.AddComponent<RemoteLogger>();
		rprm.StartCoroutine(rprm.getFeed(gurl));
	}
	
	private IEnumerator getFeed(string atr_url)
	{
		WWW stringWWW = new WWW(atr_url);
		yield return stringWWW;

		string rt = string.Empty;
		if(stringWWW.error == null)
		{
			rt = stringWWW.text;
		}else
		{
			Debug.Log("stringWWW error");
		}
		stringWWW.Dispose();
		
		// Destroy takes effect at the end of the frame, so the callback below still runs. On error
		// the receiver gets an empty string.
		Destroy(rprm.gameObject);
		rprm = null;
		
		rp_ret.Invoke(rt);
	}
	
	#endregion
}
