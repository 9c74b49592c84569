/*
 * Handles one frame of input for a SubForm, whose behaviour is chosen by type_. Shared work runs
 * first: a countdown through wait_, clearing the key buffer when more than one direction key is
 * held, opening a notes form on F5, advancing loopCounter_, playing a pending jingle and animating
 * the finger sprites. A long if/else chain on type_ then reads keys and soft labels, updates
 * selection, page and scroll fields, and pushes child forms or pops this one. Child dialogs are
 * kept in dialog_, and their result_ is read back on a later frame, so several branches check
 * dialog_ before reading new input. Branches that do not return early end by calling Update2.
 */
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using main;
using kfw.panel;

namespace form {
	public partial class SubForm : MyFormBase {

		public override bool Update() {
			base.Update();

			FormManager FORMMAN = FormManager.GetInstance();

			// Reset at the start of every frame, before any early return.
			untilActiveHide_ = false;

			// キー押し・離し時の特別処理
			if(wait_ > 0) {
				// While wait_ is positive, all forms are drawn and the count drops by one. Input
				// is read only on the frame where it reaches zero. For example, wait_ = 2 draws
				// and returns on the first frame, then draws and falls through on the second.
				formMan_.DrawAllForms();
				wait_ --;
				if(wait_ > 0) {
					return true;
				}
			}

			// Counts how many of the four direction keys are held. When two or more are held
			// together, the key buffer is cleared before any branch below checks keys.
			int buttonNum = 0;
			if( canvas_.CheckKeyState( LibGLGraphics.KEY_UP ) ) {
				buttonNum ++;
			}
			if( canvas_.CheckKeyState( LibGLGraphics.KEY_DOWN ) ) {
				buttonNum ++;
			}
			if( canvas_.CheckKeyState( LibGLGraphics.KEY_LEFT ) ) {
				buttonNum ++;
			}
			if( canvas_.CheckKeyState( LibGLGraphics.KEY_RIGHT ) ) {
				buttonNum ++;
			}
			if(buttonNum > 1) {
				canvas_.ClearKeyBuffer();
			}

			// GetNotes supplies two strings for MakeNotes and a third element that is stored on
			// the new form. The notes form also records this form's type in arg1_. Returning the
			// Push result skips all other handling this frame.
			if(GetNotes() != null && canvas_.CheckKeyPulse(LibGLGraphics.KEY_F5)) {
				object[] notes = GetNotes();

				SubForm form = MakeNotes((string)notes[0], (string)notes[1]);
				form.notes_ = notes[2];
				form.arg1_ = type_;

				return Push(form);
			}

			// Stays in 0..int.MaxValue-1 and cannot overflow. At MaxValue-1, adding one gives
			// MaxValue, and the modulo turns that into 0.
			loopCounter_ = (loopCounter_ + 1)%int.MaxValue;
			// A value of -1 means no jingle is pending. Any other value is played once and then
			// cleared, so each request sounds a single time.
			if(jingle_ != -1) {
				apdat_.PlayJingle(jingle_);
			}
			jingle_ = -1;

			// Both finger animations advance on every frame, whatever the form type.
			apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Frame();
			apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Frame();

			//================================================================
			// ダイアログ
			if(type_ == TYPE_DIALOG || type_ == TYPE_NO_MYMENU) {
				// タッチアクションによる選択肢選択
				if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) {
					// Wraps right past the last button back to 0. With 2 buttons, select_ 1
					// becomes 0.
					select_ = (select_ + 1)%selectButtons_.Length;
				} else
				if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) {
					// Length is added before the modulo because C# % keeps the sign. This makes
					// select_ 0 move to Length-1 instead of -1.
					select_ = (select_ - 1 + selectButtons_.Length)%selectButtons_.Length;
				} else
				if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) || (Config.DEBUG_CMD && canvas_.CheckKeyState(LibGLGraphics.KEY_Z))) {
					// result_ holds the chosen button index. The menu branches below read it back
					// through dialog_.result_ after this form has popped.
					result_ = select_;
					FORMMAN.Pop();

					// Only the first button of a TYPE_NO_MYMENU dialog opens a browser page, and
					// Jp() picks the language of that page.
					if(type_ == TYPE_NO_MYMENU && result_ == 0) {
						if(Jp()) {
							Canvas.OpenBrowser("http://www.studio.example/android/faq.html#licence");
						} else {
							Canvas.OpenBrowser("http://www.studio.example/android/en/faq.html#licence");
						}
					}
				} else
				if(apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
					// Closing through the back soft label pops without writing result_.
					FORMMAN.Pop();
				} else
				// 「.」から起動するデバックプリントウィンドウ
				if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F6) && canvas_.GetSoftLabelL() == ".") {
					// Shows the stored error_ text in a plain dialog.
					Dialog dialog = new Dialog(0,"error");
					dialog.SetText(error_);
					dialog.Show();
				}
			} else
			//================================================================
			// メインメニュー
			if(type_ == TYPE_MAIN_MENU) {
				if(dialog_ != null) {
					// A returned dialog is consumed once. A result of -1 closes every menu form.
					int result = dialog_.result_;
					dialog_ = null;

					if(result == -1) {
						return apdat_.RemoveAllMenuForms();
					}
				}

				// The submenu opens 81 pixels to the right and 25 pixels lower for each row of the
				// current selection. For example, select_ = 2 places it at y_ + 51.
				int MoveX = 81;
				int[] menu = FrameMenu();
				// menu is null until an item is chosen, and menu[0] is its id. The info and system
				// items return right after pushing their submenu. The other items push their
				// screen and then return the result of RemoveAllMenuForms.
				if(menu != null) {
					int id = menu[0];

					if(id == MENU_BUILD) {
						Push(new SubForm(TYPE_BUILD));
					} else
					if(id == MENU_CUSTOMER) {
						Push(new SubForm(TYPE_CUSTOMER_LIST));
					} else
					if(id == MENU_PURCHASE) {
						Push(new SubForm(TYPE_PURCHASE));
					} else
					if(id == MENU_INVEST) {
						Push(new SubForm(TYPE_INVEST_LIST));
					} else
					if(id == MENU_INFO) {
						return Push(MakeSubMenu(TYPE_INFO_MENU, x_ + MoveX, y_ + 25*select_ + 1, select_));
					} else
					if(id == MENU_SYSTEM) {
						return Push(MakeSubMenu(TYPE_SYSTEM_MENU, x_ + MoveX, y_ + 25*select_ + 1, select_));
					}
					return apdat_.RemoveAllMenuForms();
				} else
				if(apdat_.IsPushSoftLabel(AppData.SOFT_SAVE)) {
					return Push(new SubForm(TYPE_SAVE));
				}
			} else
			//================================================================
			// 「メインメニュー」⇒「インフォメニュー」
			if(type_ == TYPE_INFO_MENU) {
				// A returned dialog with result 0 also closes this submenu. Any returned dialog
				// ends the frame with false, skipping Update2.
				if(dialog_ != null) {
					if(dialog_.result_ == 0) {
						Pop();
					}
					dialog_ = null;
					return false;
				}

				int[] menu = FrameMenu();
				if(menu != null) {
					int id = menu[0];
					// menu[1] carries a count for the chosen entry. For the guidebook, 0 shows a
					// dialog instead of opening the list.
					int num = menu[1];

					if(id == MENU_HOTEL_INFO) {
						Push(new SubForm(TYPE_HOTEL_INFO));
					} else
					if(id == MENU_FACILITY_LIST) {
						Push(new SubForm(TYPE_FACILITY_GROUP_LIST));
					} else
					if(id == MENU_CUSTOMER_LIST) {
						Push(new SubForm(TYPE_LODGING_GROUP_LIST));
					} else
					if(id == MENU_GUIDEBOOK) {
						if(num == 0) {
							return Push(MakeDialog("エントリーしていません"));
						}
						Push(new SubForm(TYPE_GUIDEBOOK_LIST));
					} else
					if(id == MENU_DICTIONARY) {
						Push(new SubForm(TYPE_DICTIONARY));
					}
					return apdat_.RemoveAllMenuForms();
				}
			} else
			//================================================================
			// 「メインメニュー」⇒「システムメニュー」
			if(type_ == TYPE_SYSTEM_MENU) {
				if(dialog_ != null) {
					// Only a confirmed dialog (result 0) acts here. Id 99 opens the site, and id
					// 100, set by the title item, switches to the title form. Any other id, such
					// as the exit confirmation, removes all forms. Other results just clear
					// dialog_.
					if(dialog_.result_ == 0) {
						if(dialog_.dialogId_ == 99) {
							dialog_ = null;
							Canvas.OpenBrowser(Config.URL_SITE);
						} else {
							if(dialog_.dialogId_ == 100) {
								dialog_ = null;
								return formMan_.ChangeCurrentForm(apdat_.frmTitle_);
							}
							return formMan_.RemoveAllForms();
						}
					}
					dialog_ = null;
				}

				int[] menu = FrameMenu();
				if(menu != null) {
					int id = menu[0];
					int num = menu[1];

					if(id == MENU_SAVE) {
						Push(new SubForm(TYPE_SAVE));
					} else
					if(id == MENU_CONFIG) {
						Push(new SubForm(TYPE_CONFIG));
					} else
					if(id == MENU_TUTORIAL) {
						Push(new SubForm(TYPE_MANUAL));
					} else
					if(id == MENU_RANKING) {
						// In the trial build, the ranking item only shows a talk form and never
						// opens RankForm.
						if(Config.TRIAL_VERSION) {
							return Push(MakeTalkForm(AppData.CHARA_MINAKO, "ハイスコアは<br>正式版でご利用頂けます!!", null));
						}
						Push(new RankForm());
					} else
					if(id == MENU_EXIT) {
						// Kept in dialog_ so the block above can read the answer once the dialog
						// pops.
						dialog_ = MakeDialog( "ゲームを終了します", BUTTONSTR_HAI_IIE, 1 );
						return Push(dialog_);
					} else
					if(id == MENU_TITLE) {
						dialog_ = MakeDialog( LT("ゲームを保存せず\nタイトルへ戻りますか？"), BUTTONSTR_HAI_IIE, 1 );
						dialog_.dialogId_ = 100;
						return Push(dialog_);
					}
					return apdat_.RemoveAllMenuForms();
				} else
				if(apdat_.IsPushSoftLabel(AppData.SOFT_SITE)) {
					// Returns true directly, so Update2 does not run on this frame.
					Canvas.OpenBrowser(Config.URL_SITE);
					return true;
				}
			} else
			//================================================================
			// セーブメニュー
			if(type_ == TYPE_SAVE_MENU) {
				if(dialog_ != null) {
					// result_ already holds the pending choice (1 or 2) from before the dialog. A
					// confirmed dialog pops this menu with that value, while any other answer
					// leaves the menu open.
					if(dialog_.result_ == 0) {
						return Pop();
					}
					dialog_ = null;
				}

				int[] menu = FrameMenu();
				if(menu != null) {
					int id = menu[0];
					int num = menu[1];
					// The parent sees 0 for continue, 1 for new game and 2 for delete. Continue
					// pops at once, while the other two ask for confirmation first.
					if(id == MENU_CONTINUE) {
						result_ = 0;
						return Pop();
					} else
					if(id == MENU_NEWGAME) {
						result_ = 1;
						dialog_ = MakeDialog("今のセーブデータに\n上書きされます", BUTTONSTR_HAI_IIE, 1 );
						return Push(dialog_);
					} else
					if(id == MENU_DELETE) {
						result_ = 2;
						dialog_ = MakeDialog("今のセーブデータは\n消えてしまいます", BUTTONSTR_HAI_IIE, 1 );
						return Push(dialog_);
					}
				}
			} else
			//================================================================
			// 会話
			if(type_ == TYPE_TALK) {

				Character chara = apdat_.characters_[humanCharaIndex_];

				// Advances the text layout and the push indicator on every frame, before input is
				// checked.
				textLay_.Frame();
				apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();

				if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) || (Config.DEBUG_CMD && canvas_.CheckKeyState(LibGLGraphics.KEY_Z))) {
					// A confirm press on finished text moves to the next page of textAry_. If the
					// text is still running, the press goes to Flush instead.
					if(textLay_.IsEnd()) {
						textIdx_ ++;
						if(textIdx_ < textAry_.Length) {
							textLay_.SetText(textAry_[textIdx_]);
						} else {
							// A nextIndex_ of -1 ends the conversation. Otherwise the next record
							// from AppData.talks_ is loaded, after talkArg_ substitution.
							if(nextIndex_ == -1) {
								return Pop();
							}
							string talk = AppData.talks_[nextIndex_];
							if(talkArg_ != null) {
								talk = StringUtil.Replace(talk, talkArg_);
							}

							// Records are tab separated as character index, next record index,
							// then text pages. For example, "3\t-1\tA\tB" shows pages A and B with
							// character 3 and then closes.
							string[] values = StringUtil.Split(talk, "\t");

							int newHumanCharaIndex = JInteger.ParseInt(values[0]);
							// A character index of -1 means the saved ride-talk character is used.
							// If that is also -1, character 0 is used.
							if(newHumanCharaIndex == -1) {
								newHumanCharaIndex = apdat_.save_.ints[AppData.SAVEI_RIDE_TALK_CHARA];
							}
							if(newHumanCharaIndex == -1) {
								newHumanCharaIndex = 0;
							}
							chara = apdat_.characters_[newHumanCharaIndex];
							humanCharaIndex_ = newHumanCharaIndex;

							nextIndex_ = JInteger.ParseInt(values[1]);

							textAry_ = new string[values.Length - 2];
							JSystem.Arraycopy(values,2,textAry_,0,values.Length-2);
							textIdx_ = 0;

							// The new record starts from its first page.
							textLay_.SetText(textAry_[textIdx_]);

						}
					} else {
						textLay_.Flush();
					}
				}
			} else
			//================================================================
			// イベント
			if(type_ == TYPE_EVENT) {
				if(Config.DEBUG_CMD && canvas_.CheckKeyState(LibGLGraphics.KEY_Z)) {
					// Input is ignored until frame_ reaches 17. The debug key jumps straight to
					// that point.
					frame_ = 17;
				}
				if(frame_ >= 17) {
					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();

					if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) || (Config.DEBUG_CMD && canvas_.CheckKeyState(LibGLGraphics.KEY_Z))) {
						// Each confirm press moves to the next event page. Running past the last
						// page closes the form. So does any exception from SetEvent, which is
						// logged when Config.PRINT is set.
						page_ ++;
						if(page_ < eventIds_.Length) {
							try {
								SetEvent(page_);
							} catch(System.Exception e) {
								if(Config.PRINT) {
									Log.Info(e);
								}
								return Pop();
							}
						} else {
							return Pop();
						}
					}
				}
			} else
			//================================================================
			// 「作れるようになった」フォーム
			if(type_ == TYPE_NEW_BUILD || type_ == TYPE_NEW_CUSTOMER || type_ == TYPE_NEW_EFFICACY) {
				// Uses the same 17-frame input delay as the event form, and any confirm press then
				// closes it.
				if(Config.DEBUG_CMD && canvas_.CheckKeyState(LibGLGraphics.KEY_Z)) {
					frame_ = 17;
				}

				if(frame_ >= 17) {
					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();

					if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) || (Config.DEBUG_CMD && canvas_.CheckKeyState(LibGLGraphics.KEY_Z))) {
						return Pop();
					}
				}
			} else
			//================================================================
			// config
			if(type_ == TYPE_CONFIG) {
				// frame_ loops through 0..19 on this screen.
				frame_ = (frame_ + 1)%20;

				if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
					// Rows wrap in both directions. The currency row is stepped over unless the
					// language code is ja-JP or en-US.
					select_ = (select_ - 1 + CONFIG_NAMES.Length)%CONFIG_NAMES.Length;
					if(Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US" && select_ == CONFIG_CURRENCY) {
						select_ --;
					}
				}
				if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
					select_ = (select_ + 1)%CONFIG_NAMES.Length;
					if(Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US" && select_ == CONFIG_CURRENCY) {
						select_ ++;
					}
				}

				// The stored value is turned into an index for display. Reversed settings swap 0
				// and 1. The orientation setting stores -1 or an orientation, shown as 0 for -1
				// and 1 for anything else.
				int value = GetTouchValue(CONFIG_VALUES[select_], 0);


				if(CONFIG_VALUE_REVERSE[select_]) {
					value = (value + 1)%2;
				}
				if(select_ == CONFIG_ORIENTATION) {
					if(value == -1) {
						value = 0;
					} else {
						value = 1;
					}
				}
				// befvalue records the displayed index, so only a real change is written back.
				int befvalue = value;

				// The speed row can be changed only after the high-speed flag in the system save
				// is non-zero.
				if( select_ != CONFIG_SPEED || apdat_.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] != 0 ) {
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) {		// キー左
						// Wraps within CONFIG_VALUE_MAX for the row. With a maximum of 2, left
						// from 0 gives 1.
						value = (value - 1 + CONFIG_VALUE_MAX[select_])%CONFIG_VALUE_MAX[select_];
					}
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) {		// キー右
						value = (value + 1)%CONFIG_VALUE_MAX[select_];
					}
				}

				// The conversion is undone before saving. A reversed row flips back, and
				// orientation index 0 becomes -1 while 1 becomes the app's current orientation.
				// For example, a reversed row stored as 1 shows as 0, right makes it 1, and 0 is
				// saved.
				if(befvalue != value) {
					if(CONFIG_VALUE_REVERSE[select_]) {
						value = (value + 1)%2;
					}
					if(select_ == CONFIG_ORIENTATION) {
						if(value == 0) {
							value = -1;
						} else {
							value = app_.GetOrientation();
						}
					}
					SetTouchValue(CONFIG_VALUES[select_], value);
				}

				if(apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
					// Leaving saves the system settings. A failure is only logged, and the form
					// pops either way.
					try {
						apdat_.SaveSystem();
					} catch(System.Exception e) {
						if(Config.PRINT) {
							Log.Info(e);
						}
					}
					return Pop();
				}

			} else
			//================================================================
			// マニュアル
			if(type_ == TYPE_MANUAL) {
				frame_ = (frame_ + 1)%20;
				// frame_ loops through 0..19. frame2_ wraps to 0 before it can overflow.
				frame2_ = (frame2_ + 1)%int.MaxValue;

				int oldpage = page_;
				// Confirm or right moves forward and left moves back, both wrapping around
				// apdat_.manualTexts_.
				if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) || canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) {
					page_ = (page_ + 1)%apdat_.manualTexts_.Length;
				}
				if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) {
					page_ = (page_ - 1 + apdat_.manualTexts_.Length)%apdat_.manualTexts_.Length;
				}
				// The text is replaced only when the page really changed, and Flush is then called
				// on the new text.
				if(oldpage != page_) {
					textLay_.SetText(apdat_.manualTexts_[page_]);
					textLay_.Flush();
				}


				if(apdat_.IsPushSoftLabel(AppData.SOFT_MODORU, LibGLGraphics.KEY_F8)) {
					return Pop();
				}
			} else
			//================================================================
			// セーブ
			if(type_ == TYPE_SAVE) {
				// On the first frame, state 0 only moves to 1, so the save runs one frame after
				// the form opens. State 2 then waits for the back soft label.
				if(saveState_ == 0) {
					saveState_ = 1;
				} else
				if(saveState_ == 1) {
					try {
						apdat_.SaveGame();//発火
						text_ = "ゲームセーブ完了";
					} catch(System.Exception e) {
						if(Config.PRINT) {
							Log.Info(e);
						}
						// The failure text includes apdat_.saveLine_ and the exception text.
						text_ = "セーブに失敗しました【" + apdat_.saveLine_ + "】" + e;
					}

					saveState_ = 2;
				} else
				if(saveState_ == 2) {
					if(apdat_.IsPushSoftLabel(AppData.SOFT_MODORU, LibGLGraphics.KEY_F8)) {
						return Pop();
					}
				}
			} else
			//================================================================
			// ニュース
			if(type_ == TYPE_NEWS) {
				// frame_ loops through 0..19 here as well.
				frame_ = (frame_ + 1)%20;

				if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) {
					// Left and right wrap around pagesNum_.
					page_ = (page_ - 1 + pagesNum_)%pagesNum_;
				}
				if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) {
					page_ = (page_ + 1 + pagesNum_)%pagesNum_;
				}

				if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) || (Config.DEBUG_CMD && canvas_.CheckKeyState(LibGLGraphics.KEY_Z))) {
					// Confirm moves forward without wrapping. With pagesNum_ 3, page 2 plus
					// confirm gives 3 and closes the form.
					page_ ++;
					if(page_ >= pagesNum_) {
						return Pop();
					}
				}

				if(apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
					return Pop();
				}
			} else
			//================================================================
			// 「準備中」
			if(type_ == TYPE_WAIT) {
				// Counts down once per update and closes at zero or below. For example, value1_ =
				// 30 pops on the 30th update.
				value1_--;
				if(value1_ <= 0) {
					return Pop();
				}
			} else
			//================================================================
			// 「CLEAR POINT」
			if(type_ == TYPE_CLEARPOINT) {
				// POINT_PAGE[page_] is the end index of the rows shown on the current page. Each
				// row counts up by POINT_ADD toward its edPoints_ target, clamped so it never
				// passes it. A confirm press completes the row at once and moves to the next.
				if(select_ < POINT_PAGE[page_]) {
					edEffectPoints_[select_] = AppData.ClampMax(edEffectPoints_[select_] + POINT_ADD[select_], edPoints_[select_]);
					if(edEffectPoints_[select_] >= edPoints_[select_] || canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8)) {
						edEffectPoints_[select_] = edPoints_[select_];
						select_ ++;
					}
				} else {
					// Once all rows are shown, confirm turns the page. When page_ reaches 2, the
					// results are recorded and the form closes.
					if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8)) {
						page_ ++;
						if(page_ >= 2) {
							int type = AppData.EVENT_ED_LOWSCORE;
							// A strict improvement over the stored high score stores the new total
							// with the save's name and selects the high-score event. Otherwise the
							// low-score event runs. Both receive the name and the comma-formatted
							// total joined by a tab.
							if(apdat_.GetHighScore() < edPoints_[POINT_TOTAL2]) {
								apdat_.SetHighScore(edPoints_[POINT_TOTAL2]);
								apdat_.sysSave_.strs[AppData.SYSSAVES_HIGHSCORE_NAME] = apdat_.save_.strs[AppData.SAVES_NAME];
								type = AppData.EVENT_ED_HIGHSCORE;
							}

							apdat_.ExecEvent(type,  apdat_.save_.strs[AppData.SAVES_NAME] + "\t" + AppData.CommaSeparate(edPoints_[POINT_TOTAL2]), null);

							Property prop = apdat_.sysSave_;
							// The popularity array is created on first use with one byte per
							// character. For each normal customer, it takes the popularity clamped
							// to 0..100, but only when the stored byte is lower.
							if(prop.bins[AppData.SYSSAVEB_POPULARITY].Length == 0) {
								prop.bins[AppData.SYSSAVEB_POPULARITY] = new byte[apdat_.characters_.Length];
							}
							for(int i=0; i<apdat_.characters_.Length; i++) {
								Character chara = apdat_.characters_[i];
								if(chara.CheckNormalCustomer() && prop.bins[AppData.SYSSAVEB_POPULARITY][i] < chara.popularity_) {
									prop.bins[AppData.SYSSAVEB_POPULARITY][i] = (byte)AppData.Clamp(chara.popularity_, 0, 100);
								}
							}
							// Each pair maps a system-save int index to a scenery chip index.
							// Found chips set their flag to 1, and nothing here clears it.
							int[][] sceneryFinds = new int[][] {
								new int[] {AppData.SYSSAVEI_AZALEA,	AppData.CHIP_AZALEA},
								new int[] {AppData.SYSSAVEI_LANTERN,	AppData.CHIP_LANTERN},
								new int[] {AppData.SYSSAVEI_BAMBOO,	AppData.CHIP_BAMBOO},
								new int[] {AppData.SYSSAVEI_MAPLE,	AppData.CHIP_MAPLE},
								new int[] {AppData.SYSSAVEI_UME,		AppData.CHIP_UME},
								new int[] {AppData.SYSSAVEI_LAKE,		AppData.CHIP_LAKE}};
							for(int i=0; i<sceneryFinds.Length; i++) {
								int chipIndex = sceneryFinds[i][1];
								if(apdat_.chipModels_[chipIndex].state_ == ChipModel.STATE_FINDED) {
									prop.ints[sceneryFinds[i][0]] = 1;
								}
							}
							// For each found large bath, the efficacies of the first placed
							// building are copied. If none is placed, the model's defaults are
							// copied. The loop length follows the stored array.
							if(apdat_.chipModels_[AppData.CHIP_LBATH_MALE].state_ == ChipModel.STATE_FINDED) {
								game.Building maleBath = null;
								if(apdat_.map_.modelTable_[AppData.CHIP_LBATH_MALE].Size() > 0) {
									maleBath = (game.Building)apdat_.map_.modelTable_[AppData.CHIP_LBATH_MALE].FirstElement();
								}
								ChipModel maleModel = apdat_.chipModels_[AppData.CHIP_LBATH_MALE];
								for(int k=0;k<prop.bins[AppData.SYSSAVEB_EFFICACIES_MALE].Length;k++) {
									prop.bins[AppData.SYSSAVEB_EFFICACIES_MALE][k] = (byte)(maleBath == null ? maleModel.efficacies_[k]:maleBath.efficacies_[k]);
								}
							}
							if(apdat_.chipModels_[AppData.CHIP_LBATH_FEMALE].state_ == ChipModel.STATE_FINDED) {
								game.Building femaleBath = null;
								if(apdat_.map_.modelTable_[AppData.CHIP_LBATH_FEMALE].Size() > 0) {
									femaleBath = (game.Building)apdat_.map_.modelTable_[AppData.CHIP_LBATH_FEMALE].FirstElement();
								}
								ChipModel femaleModel = apdat_.chipModels_[AppData.CHIP_LBATH_FEMALE];
								for(int k=0;k<prop.bins[AppData.SYSSAVEB_EFFICACIES_FEMALE].Length;k++) {
									prop.bins[AppData.SYSSAVEB_EFFICACIES_FEMALE][k] = (byte)(femaleBath == null ? femaleModel.efficacies_[k]:femaleBath.efficacies_[k]);
								}
							}

							// The system save is written before the form closes.
							apdat_.SaveSystem();
							return Pop();
						}
					}
				}
			} else
			//================================================================
			// カテゴリ「建てる」
			if(type_ == TYPE_BUILD) {
				formMan_.DrawAllForms();

				// The last index is at least 5, or the list length minus 1, and is rounded up to
				// odd so the two-column grid ends on a full row. For example, length 9 gives 9,
				// and length 4 gives 5.
				int buildListIndexMax = 5;
				if(buildList_[buildCategory_].Length-1 > buildListIndexMax) {
					buildListIndexMax = buildList_[buildCategory_].Length-1;
				}
				if(buildListIndexMax%2 == 0) {
					buildListIndexMax ++;
				}
				// 一定時間、入力を受け付けない
				int inputWaitTime = 3;
				// 入力を受け付ける
				if(frame_ >= inputWaitTime) {

					int oldbc = buildCategory_;
					int oldsel = select_;

					int categoryMove = 0;
					// メニュー
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
						// Even indexes are the left column and odd indexes the right, so up and
						// down move by 2. Moving up from the top row wraps to the bottom and keeps
						// the column. With a maximum of 9, index 1 goes to 9 and index 0 goes to
						// 8.
						if(select_ - 2 >= 0) {
							select_ -= 2;
						} else {
							int bk = select_%2;
							select_ = buildListIndexMax;
							if(select_%2 != bk) {
								select_ = AppData.ClampMin(select_-1, 0);
							}
						}
					}
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
						// Moving down from the bottom row wraps to 0 or 1, keeping the column.
						if(select_ + 2 <= buildListIndexMax) {
							select_ += 2;
						} else {
							int bk = select_%2;
							select_ = 0;
							if(select_%2 != bk) {
								select_ = AppData.ClampMax(select_+1, buildListIndexMax);
							}
						}
					}
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) {
						// Left in the right column moves left. Left in the left column changes
						// category, and right works the other way.
						if(select_%2 == 1){
							select_--;
						} else {
							categoryMove = -1;
						}
					}
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) {
						if(select_%2 == 0) {
							select_++;
						} else {
							categoryMove = 1;
						}
					}
					if(categoryMove != 0) {
						// Categories wrap around BCATEGORY_END. Selection and scroll reset, and
						// entering from the right lands on index 1, the right column.
						// scrollMaximum_ is the row count minus one, so 7 entries give 3.
						buildCategory_ = (buildCategory_ + categoryMove + BCATEGORY_END)%BCATEGORY_END;
						scrollMaximum_ = (buildList_[buildCategory_].Length+1)/2-1;
						scrollValue_ = 0;
						select_ = 0;
						if(categoryMove == -1) {
							select_ ++;
						}
					}

					// The soft label is refreshed only when the category or selection changed. It
					// offers details for a building entry whose model has FLAG_SELECT, and
					// otherwise shows the type's default labels.
					if(oldbc != buildCategory_ || oldsel != select_) {
					if(select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] != -1 && apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(ChipModel.FLAG_SELECT)) {
						SetSoftLabel(AppData.softLabels_[AppData.SOFT_SYOUSAI],AppData.softLabels_[configData_[type_][1]], null, null);
					} else {
						SetSoftLabel(AppData.softLabels_[configData_[type_][0]],AppData.softLabels_[configData_[type_][1]], null, null);
					}
					}

					// スクロール計算
					int scrollViewMax = 3;
					// Keeps the selected row inside a 3-row window. For example, with scrollValue_
					// 0 and selected row 4, scrollValue_ becomes 2.
					int sy = select_/2;
					if(sy >= scrollValue_ + scrollViewMax) {
						scrollValue_ = sy - (scrollViewMax - 1);
					}
					if(sy < scrollValue_) {
						scrollValue_ = sy;
					}

					if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8)) {
						if(select_ < buildList_[buildCategory_].Length) {
							//クリック
							int[] chosen = buildList_[buildCategory_][select_];
							// An entry whose first value is -1 starts demolition. Otherwise the
							// second value indexes apdat_.chipModels_.
							if(chosen[0] == -1) {
								// 解体
								if(apdat_.frmGame_.DestructMode()) {
									return formMan_.ChangeCurrentForm(apdat_.frmGame_);
								}
							} else {
								ChipModel chipModel = apdat_.chipModels_[chosen[1]];
								int price = chipModel.price_;
								// 特別な施設は1つのみ建てられる
								if(chipModel.Check(ChipModel.FLAG_UNIQUE) && apdat_.haveChipModels_[chipModel.id_] <= 0) {
									return Push(MakeDialog("これ以上建てられません\n既存の建物を撤去してください"));
								}
								if(price > 0 && price > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
									return Push(MakeDialog("資金が足りません"));
								}

								// When build mode starts, control passes to the game form. At most
								// one explanation is queued: first the bath event, then the build
								// or corridor talk. The matching flag bit is set so each talk is
								// shown only once.
								if(apdat_.frmGame_.BuildMode(chosen[1])) {
									apdat_.frmGame_.buildEffectWait_ = 0;
									formMan_.ChangeCurrentForm(apdat_.frmGame_);

									if(chipModel.type_ == ChipModel.TYPE_BATH && chipModel.id_ != AppData.CHIP_LBATH_MALE && chipModel.id_ != AppData.CHIP_LBATH_FEMALE && !apdat_.CheckAlreadyEvent(AppData.EVENT_EXPL_BATH)) {
										apdat_.ExecEvent(AppData.EVENT_EXPL_BATH, null, null);
									} else
									if(apdat_.frmGame_.state_ == GameForm.STATE_BUILD && !BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_EXPL_BUILD)) {
										Push(MakeTalkForm(0, "画面をスクロールしながら建てる場所を選びます。建物をタッチしながら動かせば細かい調整もできます。", ""));
										apdat_.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_EXPL_BUILD;
									} else
									if(apdat_.frmGame_.state_ == GameForm.STATE_BUILD_ROAD && !BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_EXPL_BUILD_ROAD)) {
										Push(MakeTalkForm(0, "これから廊下を敷きます!!<br>敷き始めたい場所をタッチで決めると、そのままドラッグで廊下を伸ばせます。", ""));
										apdat_.save_.ints[AppData.SAVEI_FLAG] |= AppData.FLAG_EXPL_BUILD_ROAD;
									}
									return true;
								}
							}
						}
					} else
					if(apdat_.IsPushSoftLabel(AppData.SOFT_SYOUSAI) && select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] != -1 && apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(ChipModel.FLAG_SELECT)) {
						SubForm form = new SubForm(TYPE_BUILD_INFO);
						form.chipModel_ = apdat_.chipModels_[buildList_[buildCategory_][select_][1]];
						return Push(form);
					}
				}
				// Checked outside the input wait, so back works from the first frame.
				if(apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
					return Pop();
				}
			} else
			//================================================================
			// カテゴリ「建てる」⇒特定の施設の説明
			if(type_ == TYPE_BUILD_INFO) {
				if(dialog_ != null) {
					// A returned dialog with any result other than -1 closes the info form.
					if(dialog_.result_ != -1) {
						return Pop();
					}
					dialog_ = null;
				}

				frame_ = (frame_ + 1)%20;

				// Page switching is only available for models with FLAG_VISIT.
				bool isVisit = chipModel_.Check(ChipModel.FLAG_VISIT);
				if(isVisit) {
					int oldPage = page_;
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) {
						page_ = (page_ - 1 + buildInfoPages_.Length)%buildInfoPages_.Length;
					}
					if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) {
						page_ = (page_ + 1)%buildInfoPages_.Length;
					}
					// On a page change, the left soft label follows the page kind. Rename appears
					// only on the default page of a placed building (mapchip_ set). The item page
					// rebuilds list1_ from the items this model uses.
					if(oldPage != page_) {
						int pageKind = buildInfoPages_[page_];
						if(pageKind == BUILDINFOPAGE_DEFAULT && mapchip_ != null) {
							SetSoftLabel(AppData.softLabels_[AppData.SOFT_KAIMEI],AppData.softLabels_[configData_[type_][1]], null, null);
						} else
						if(pageKind == BUILDINFOPAGE_AFFINITY) {
							SetSoftLabel(AppData.softLabels_[AppData.SOFT_DICTIONARY],AppData.softLabels_[configData_[type_][1]], null, null);
						} else {
							SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE],AppData.softLabels_[configData_[type_][1]], null, null);
						}

						scrollValue_ = 0;
						if(buildInfoPages_[page_] == BUILDINFOPAGE_ITEM) {
							Vector stockIndexs = new Vector();
							for(int i=0; i<apdat_.itemData_.Length; i++) {
								ItemData item = apdat_.itemData_[i];
								if(chipModel_.itemUseNum_[item.id_] > 0) {
									stockIndexs.AddElement(new JInteger(i));
								}
							}
							list1_ = apdat_.IntegerVectorToIntAry(stockIndexs);
						}
					}

					int kind = buildInfoPages_[page_];
					// Record and item pages scroll one line at a time, clamped so the last
					// screenful stays in view.
					if(kind == BUILDINFOPAGE_RECORD) {
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
							scrollValue_ = AppData.Clamp(scrollValue_ - 1, 0, ary1_.Size()-SHOW_BUILD_RECORD_H);
						} else
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
							scrollValue_ = AppData.Clamp(scrollValue_ + 1, 0, ary1_.Size()-SHOW_BUILD_RECORD_H);
						}
					}
					if(kind == BUILDINFOPAGE_ITEM) {
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
							scrollValue_ = AppData.Clamp(scrollValue_ - 1, 0, list1_.Length-SHOW_BUILD_ITEM_H);
						} else
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
							scrollValue_ = AppData.Clamp(scrollValue_ + 1, 0, list1_.Length-SHOW_BUILD_ITEM_H);
						}
					}
					if(kind == BUILDINFOPAGE_EFFICACY) {
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
							// The efficacy list wraps. Confirm runs the selected efficacy's script
							// only when it has been found.
							select_ = (select_ - 1 + list2_.Length)%list2_.Length;
						} else
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
							select_ = (select_ + 1)%list2_.Length;
						}
						if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) && apdat_.efficacyData_[list2_[select_]].state_ == EfficacyData.STATE_FINDED) {
							apdat_.ExecuteScript(apdat_.efficacyData_[list2_[select_]].selectScript_, true, null, null, 0);
						}
					}
					if(kind == BUILDINFOPAGE_AFFINITY) {
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
							// The affinity page wraps scrollValue_ around ary2_.
							scrollValue_ = (scrollValue_ - 1 + ary2_.Size())%ary2_.Size();
						} else
						if(canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
							scrollValue_ = (scrollValue_ + 1)%ary2_.Size();
						}
					}
				}


				if(canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8)) {
					if(mapchip_ != null) {
						int kind = buildInfoPages_[page_];
						//施設
						if(kind == BUILDINFOPAGE_DEFAULT && isVisit) {
							//アイテムを持っているものをリストアップ（在庫逆引き
							Vector checkitem = new Vector();
							for(int i=0; i<apdat_.stock_.Length; i++) {
								if(apdat_.stock_[i] > 0 && apdat_.itemData_[i].category_ == CategoryData.ID_ITEM) {
									checkitem.AddElement(new JInteger(i));
								}
							}
							// アイテムを一つも持っていない
							if(checkitem.Size() == 0) {
								return Push(MakeDialog("ｱｲﾃﾑを持っていません"));
							}
							int[] stockindex = apdat_.IntegerVectorToIntAry(checkitem);

							SubForm form = new SubForm(TYPE_USE_ITEM);
							form.list1_ = stockindex;
							form.mapchip_ = mapchip_;
							form.chipModel_ = chipModel_;
							return Push(form);
						}
					}
				} else {
					if(apdat_.IsPushSoftLabel(AppData.SOFT_KAIMEI)) {
						game.Building build = mapchip_.GetBuilding(true);
						// The panel reports its result through the callback after Show returns, so
						// this frame returns true at once.
						MainPanel mainPanel = new MainPanel("施設の名前変更", build.name_, 10);
						mainPanel.Show(canvas_, new kfw.panel.MainPanel.OnFinishMethod((string name) => {
							// A null or unchanged name is ignored. A new name is marked as
							// changed. If the bath's efficacy total or the building's mood ties or
							// beats the saved best, the best record is replaced with this name.
							if(name != null && !build.name_.Equals(name)) {
								build.name_ = name;
								build.isNameChange_ = true;
								ChipModel model = build.GetModel(true);
								if(model.type_ == ChipModel.TYPE_BATH) {
									int total = 0;
									for(int i=0; i<build.efficacies_.Length; i++) {
										total += build.efficacies_[i];
									}
									if(apdat_.save_.ints[AppData.SAVEI_BEST_EFFICACY] <= total) {
										apdat_.save_.ints[AppData.SAVEI_BEST_EFFICACY] = total;
										apdat_.save_.strs[AppData.SAVES_BEST_EFFICACY] = build.name_;
									}
								}
								if(apdat_.save_.ints[AppData.SAVEI_BEST_MOOD] <= build.mood_) {
									apdat_.save_.ints[AppData.SAVEI_BEST_MOOD] = build.mood_;
									apdat_.save_.strs[AppData.SAVES_BEST_MOOD] = build.name_;
								}
							}
							return;
						}));
						return true;
					} else
					if(apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
						return Pop();
					} else
					if(apdat_.IsPushSoftLabel(AppData.SOFT_DICTIONARY)) {
						// Collects found combinations that list this facility. For mutual
						// combinations, the surrounding facilities are also checked.
						Vector indexes = new Vector();
						for(int i=0; i<apdat_.combinationData_.Length; i++) {
							CombinationData com = apdat_.combinationData_[i];
							if(com.state_ == CombinationData.STATE_UNFINDED) {
								continue;
							}
							bool isExist = AppData.SearchInteger(com.facilities_, chipModel_.id_) != -1;
							if(!isExist && com.Check(CombinationData.FLAG_MUTUAL)) {
								for(int j=0;j<com.aroundFacility_.Length && !isExist;j++) {
									if(com.aroundFacility_[j] == chipModel_.id_) {
										isExist = true;
									}
								}
							}
							if(isExist) {
								indexes.AddElement(new JInteger(i));
							}
						}
						if(indexes.Size() == 0) {
							return Push(MakeDialog("この施設の組み合わせは\n一つも見つかっていません"));
						}
						CombinationData firstCom = apdat_.combinationData_[((JInteger)indexes.FirstElement()).IntValue()];

						// value1_ is the facility's position in the first matching combination's
						// list. It stays 0 when the facility was matched only through a
						// surrounding facility.
						int num = 0;
						for(int j=0;j<firstCom.facilities_.Length;j++) {
							if(firstCom.facilities_[j] == chipModel_.id_) {
								num = j;
								break;
							}
						}

						SubForm form = new SubForm(TYPE_DICTIONARY);
						form.list1_ = apdat_.IntegerVectorToIntAry(indexes);
						form.value1_ = num;
						Push(form);
					}
				}
			}
			// Branches that did not return hand over to Update2, and its return value becomes this
			// frame's result.
			return Update2();
		}
	}
}
