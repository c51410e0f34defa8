/*
 * Shows a cloud-restore prompt whose four labels come from its own hard-coded dictionaries in
 * seven languages, not from UpdateTranslateText. Init stores the callback and picks a Language. A
 * saved "language_setting" in PlayerPrefs takes priority. Otherwise the device's system language
 * is mapped, with English as the default. All four labels are then looked up with that one
 * Language. The two buttons only report false or true to the callback. Hiding is done by Show and
 * Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static IXNETEC.Business.Translation;

namespace IXNETEC.Views
{
	public class iCloudBackupRestorePanelView : MonoBehaviour
	{
        public Text TextTitle;
        public Text TextDesc;
        public Text TextNoThanks;
        public Text TextRestore;

        private Action<bool> _panelCB;

        /// <summary>
        /// All four dictionaries must hold the same set of Language keys, because Init indexes each
        /// of them with the same value.
        /// </summary>
        private readonly Dictionary<Language, string> CloudTitleText = new Dictionary<Language, string>
        {
            { Language.en, "Cloud Restore" },
            { Language.zhtw, "復原遊戲記錄" },
            { Language.zhcn, "复原游戏记录" },
            { Language.fr, "Restaurer le cloud" },
            { Language.ptbr, "Restaurar da nuvem" },
            { Language.jp, "クラウド復元" },
            { Language.kr, "클라우드 복원" },
        };

        private readonly Dictionary<Language, string> CloudDescText = new Dictionary<Language, string>
        {
            { Language.en, "We have detected a uploaded cloud version of the game, use that saved file?" },
            { Language.zhtw, "我們找到你有上傳了的遊戲記錄, 是否使用?" },
            { Language.zhcn, "我们找到你有上传了的游戏记录, 是否使用?" },
            { Language.fr, "Nous avons détecté une version du jeu dans le cloud, utiliser ce fichier sauvegardé\u00A0?" },
            { Language.ptbr, "Nós detectamos uma versão do jogo na nuvem, quer usar esse arquivo salvo?" },
            { Language.jp, "クラウドにアップロードされているセーブデータを 発見しました。そのセーブファイルを使いますか？" },
            { Language.kr, "업로드된 클라우드 버전이 발견되었습니다. 해당 저장 파일을 사용하시겠습니까?" },
        };

        private readonly Dictionary<Language, string> CloudRejectText = new Dictionary<Language, string>
        {
            { Language.en, "No Thanks" },
            { Language.zhtw, "不用了" },
            { Language.zhcn, "不用了" },
            { Language.fr, "Non, merci" },
            { Language.ptbr, "Não, obrigado" },
            { Language.jp, "見ないよ" },
            { Language.kr, "싫어요" },
        };

        private readonly Dictionary<Language, string> CloudRestoreText = new Dictionary<Language, string>
        {
            { Language.en, "Restore" },
            { Language.zhtw, "使用" },
            { Language.zhcn, "使用" },
            { Language.fr, "Restaurer" },
            { Language.ptbr, "Restaurar" },
            { Language.jp, "復元" },
            { Language.kr, "복원" },
        };

        public iCloudBackupRestorePanelView()
        {
        }

        public void Init(Action<bool> cb)
        {
            _panelCB = cb;

            // Any system language not matched below, such as German, stays English.
            Language lang = Language.en;
            if (!PlayerPrefs.HasKey("language_setting"))
            {
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    lang = Language.zhtw;
                }
                else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    lang = Language.zhcn;
                }
                else if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    lang = Language.jp;
                }
                else if (Application.systemLanguage == SystemLanguage.French)
                {
                    lang = Language.fr;
                }
                else if (Application.systemLanguage == SystemLanguage.Portuguese)
                {
                    lang = Language.ptbr;
                }
                else if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    lang = Language.kr;
                }
            }
            else
            {
                // The stored int is cast straight to Language, so it must use the same enum
                // numbering that was saved.
                lang = (Language)PlayerPrefs.GetInt("language_setting");
            }

            TextTitle.text = CloudTitleText[lang];
            TextDesc.text = CloudDescText[lang];
            TextNoThanks.text = CloudRejectText[lang];
            TextRestore.text = CloudRestoreText[lang];
        }

        /// <summary>
        /// Doesn't hide the panel. Close must be called separately.
        /// </summary>
        public void OnBtnNoThanksClick()
        {
            if (_panelCB != null)
                _panelCB(false);
        }

        public void OnBtnRestoreClick()
        {
            if (_panelCB != null)
                _panelCB(true);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
