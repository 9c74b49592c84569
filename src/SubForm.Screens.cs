/*
 * Holds SubForm's helpers for its many screens, each picked by type_, together with their drawing
 * and the rest of their per-frame logic. Each frame Update2 advances frame_ and calls Draw, which
 * builds one text line from Line or Rows. It then handles the keys for the current type: list
 * screens move select_ with SelectList, and F8 mostly opens a follow-up screen through Open, which
 * carries over the current chip, model, character and guidebook. Screens change money, stock,
 * investments and the invitation target in apdat_ directly, and often Pop themselves before
 * pushing what comes next.
 */
using java.lang;
using java.util;
using bririlin.unity.ui;
using data;
using game;
using main;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// The form this one opened and waits on; it is read once it has closed.
		/// </summary>
		public SubForm dialog_;

		static int EVENT_SEB_COUNT = 7;
		/// <summary>
		/// How far the dictionary view's frame_ moves each frame towards its goal.
		/// </summary>
		static int DICTIONARY_STEP = 10;

		public bool IsMenu() {
			return type_ == TYPE_MAIN_MENU || type_ == TYPE_INFO_MENU || type_ == TYPE_SYSTEM_MENU;
		}

		/// <summary>
		/// Grows menus_ by one {id, state} row by copying it into a new array, so a null menus_
		/// becomes a one-row menu; rows keep the order they were added in.
		/// </summary>
		void AddMenu(int id, int state) {
			int length = menus_ == null ? 0 : menus_.Length;
			int[][] menus = new int[length + 1][];
			for (int i = 0; i < length; i++) {
				menus[i] = menus_[i];
			}
			menus[length] = new int[]{ id, state };
			menus_ = menus;
		}

		/// <summary>
		/// UP/DOWN move over the enabled rows and wrap; F8 returns the chosen row {id, state}.
		/// </summary>
		int[] FrameMenu() {
			// A key press moves select_ at most menus_.Length times and stops on the first enabled
			// row. With 3 rows and row 1 disabled, DOWN from 0 lands on 2; if every row is
			// disabled, select_ goes round once and ends where it began.
			int step = 0;
			if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
				step = -1;
			} else if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
				step = 1;
			}
			for (int i = 0; step != 0 && i < menus_.Length; i++) {
				select_ = (select_ + step + menus_.Length) % menus_.Length;
				if (menus_[select_][1] != MENUSTATE_DISABLE) {
					break;
				}
			}
			// F8 on a disabled row returns null, so nothing is chosen.
			if (canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) && menus_[select_][1] != MENUSTATE_DISABLE) {
				return menus_[select_];
			}
			return null;
		}

		SubForm MakeSubMenu(int type, int x, int y, int index) {
			SubForm form = new SubForm(type, x, y);
			form.submenuParent_ = this;
			form.submenuIndex_ = index;
			return form;
		}

		/// <summary>Shows event page: its animations, its jingle and its text.</summary>
		void SetEvent(int page) {
			int id = eventIds_[page];
			// An event's resources are loaded the first time any of its pages is shown and are
			// kept in resEvents_ after that.
			if (resEvents_[id] == null) {
				resEvents_[id] = new ResourceManager("event" + id, EVENT_SEB_COUNT);
			}
			jingle_ = id;
			// Restarting frame_ makes each invitation page wait again before F8 is taken; see the
			// frame_ check in Update2.
			frame_ = 0;
			if (eventTexts_ != null) {
				ShowText(eventTexts_[page]);
			}
		}

		void ShowText(string text) {
			textLay_ = new TextLayout();
			textLay_.SetSize(172, 60);
			textLay_.SetText(text);
			textLay_.Flush();
		}

		/// <summary>Sets the scroll range of a list and keeps select_ in view.</summary>
		void ScrollUpdate(int count, int shown) {
			// scrollValue_ is the first row shown. It moves only as far as needed to keep select_
			// in view, and is then clamped to 0..count-shown. With count 10 and shown 4, select_ 6
			// from scroll 0 gives scroll 3, showing rows 3 to 6.
			scrollMaximum_ = AppData.ClampMin(count - shown, 0);
			if (select_ < scrollValue_) {
				scrollValue_ = select_;
			}
			if (select_ >= scrollValue_ + shown) {
				scrollValue_ = select_ - shown + 1;
			}
			scrollValue_ = AppData.Clamp(scrollValue_, 0, scrollMaximum_);
		}

		/// <summary>This screen's notes {title, text, entry}, or null when it has none.</summary>
		object[] GetNotes() {
			// The one getNotes_result array is filled and returned on every call, so a result kept
			// from an earlier call is overwritten.
			string[] notes = AppData.GetNotesData(type_);
			if (notes == null) {
				return null;
			}
			getNotes_result[0] = notes[0];
			getNotes_result[1] = notes[1];
			getNotes_result[2] = new JInteger(type_);
			return getNotes_result;
		}

		static SubForm MakeNotes(string title, string text) {
			SubForm form = new SubForm(TYPE_NOTES);
			form.name_ = title;
			form.text_ = text;
			form.ShowText(title + "<br>" + text);
			return form;
		}

		/// <summary>
		/// Shows a dialog's text, a menu's or list's rows (the chosen one in 【】) or another
		/// screen's line as the renderer would, whenever that changes.
		/// </summary>
		void Draw() {
			// Line takes precedence, and rows are joined only for a screen without a line of its
			// own. text_ leads the rows only when they are the selectButtons_ array itself, which
			// Rows returns for any type it does not list.
			string[] rows = Rows();
			string shown = Line();
			if (shown == null && rows != null && rows.Length > 0) {
				shown = (text_ == null || rows != selectButtons_ ? "" : text_ + " ") + Join(rows, select_);
			}
			ShowLine(shown);
		}

		/// <summary>
		/// A chosen index outside the rows, such as -1, brackets nothing; rows A and B with chosen
		/// 1 give " A 【B】".
		/// </summary>
		static string Join(string[] rows, int chosen) {
			string shown = "";
			for (int i = 0; i < rows.Length; i++) {
				shown += i == chosen ? "【" + rows[i] + "】" : " " + rows[i] + " ";
			}
			return shown;
		}

		/// <summary>The rows of a menu, a dialog or a list screen, or null.</summary>
		string[] Rows() {
			AppData d = apdat_;
			if (menus_ != null) {
				// The branches are tested in order, so a screen with menus_ shows its menu rows
				// whatever its type.
				return Names(menus_.Length, i => MENU_STR[menus_[i][0]]);
			} else if (type_ == TYPE_CUSTOMER_TARGET || type_ == TYPE_LODGING_GROUP_LIST) {
				return Names(list1_.Length, i => list1_[i] == -1 ? "解除" : d.characters_[list1_[i]].name_);
			} else if (type_ == TYPE_PURCHASE) {
				// ary1_ holds item ids boxed as JInteger.
				return Names(ary1_.Size(), i => d.itemData_[((JInteger) ary1_.ElementAt(i)).IntValue()].name_ + " " + YEN("円", d.itemData_[((JInteger) ary1_.ElementAt(i)).IntValue()].price_));
			} else if (type_ == TYPE_INVEST_LIST) {
				return Names(list1_.Length, i => d.investData_[list1_[i]].name_);
			} else if (type_ == TYPE_USE_ITEM) {
				return Names(list1_.Length, i => d.itemData_[list1_[i]].name_ + " x" + d.stock_[list1_[i]]);
			} else if (type_ == TYPE_FACILITY_GROUP_LIST) {
				return Names(list1_.Length, i => list1_[i] == -1 ? "全て" : d.chipModels_[list1_[i]].name_);
			} else if (type_ == TYPE_FACILITY_LIST) {
				return Names(ary1_.Size(), i => ((Building) ary1_.ElementAt(i)).name_);
			} else if (type_ == TYPE_GUIDEBOOK_LIST) {
				return Names(d.guideBookData_.Length, i => d.guideBookData_[i].name_);
			} else if (type_ == TYPE_CONFIG) {
				return Names(CONFIG_NAMES.Length, i => CONFIG_NAMES[i] + " " + ConfigValueName(i));
			} else if (type_ == TYPE_CLEARPOINT) {
				// The rows of this page counted so far.
				int first = page_ == 0 ? 0 : POINT_PAGE[0];
				// Clamp(select_, first, POINT_END) - first rows are shown, so select_ acts as a
				// count of rows revealed so far; on page 0 with select_ 3, rows 0 to 2 are shown.
				return Names(AppData.Clamp(select_, first, POINT_END) - first, i => edItems_[first + i]);
			} else if (type_ == TYPE_BUILD) {
				// Each row of the chosen category is {kind, model id}, and kind -1 is the demolish
				// row.
				int[][] grid = buildList_[buildCategory_];
				return Names(grid.Length, i => grid[i][0] == -1 ? "解体" : d.chipModels_[grid[i][1]].name_ + " " + YEN("円", d.chipModels_[grid[i][1]].price_));
			} else if (type_ == TYPE_LODGING_LIST) {
				// list1_ holds indexes into humans_, and every row is labelled with chara_, the
				// character the list was opened for.
				return Names(list1_.Length, i => { Human human = (Human) d.humans_.ElementAt(list1_[i]); return chara_.name_ + " " + human.home_.name_ + " " + human.lodgingDays_ + "/" + human.lodgingDaysMax_ + "か月"; });
			} else if (type_ == TYPE_UPKEEP) {
				// The total follows the rows, past the last one that can be chosen.
				return Names(ary1_.Size() + 1, i => { int[] row = i == ary1_.Size() ? null : (int[]) ary1_.ElementAt(i); return row == null ? "合計 " + value1_ + "軒 " + YEN("円", value2_) : d.chipModels_[row[0]].name_ + " x" + row[1] + " " + YEN("円", row[2]); });
			} else if (type_ == TYPE_MOOD_TOP10) {
				// list1_ holds indexes into the map's buildings_.
				return Names(list1_.Length, i => { Building building = (Building) d.map_.buildings_.ElementAt(list1_[i]); return building.name_ + " 雰囲気" + building.mood_; });
			}
			return selectButtons_;
		}

		/// <summary>The line of a screen that shows neither rows to choose from nor a dialog, or null.</summary>
		string Line() {
			AppData d = apdat_;
			if (type_ == TYPE_BUILD_INFO) {
				// mapchip_ is null when the info is for a model picked from a list; the name and
				// values then come from chipModel_.
				Building building = mapchip_ == null ? null : mapchip_.GetBuilding(true);
				int kind = buildInfoPages_[page_];
				string head = (building == null ? chipModel_.name_ : building.name_) + " " + (page_ + 1) + "/" + buildInfoPages_.Length + " ";
				if (kind == BUILDINFOPAGE_EFFICACY) {
					int[] ranks = building == null ? chipModel_.efficacies_ : building.efficacies_;
					// list2_ lists efficacy ids: -1 shows as a dash, and an efficacy not yet found
					// shows a placeholder instead of its name and rank.
					return head + Join(Names(list2_.Length, i => list2_[i] == -1 ? "-" : d.efficacyData_[list2_[i]].state_ == EfficacyData.STATE_FINDED ? d.efficacyData_[list2_[i]].name_ + " " + ranks[list2_[i]] : "？"), select_);
				} else if (kind == BUILDINFOPAGE_AFFINITY) {
					// ary2_ holds one array of combination indexes per entry, and scrollValue_
					// picks the entry shown.
					int[] combinations = (int[]) ary2_.ElementAt(scrollValue_);
					return head + Join(Names(combinations.Length, i => d.combinationData_[combinations[i]].name_), -1);
				} else if (kind == BUILDINFOPAGE_RECORD) {
					// A month header {month} stands before that month's {character, guests} rows.
					return head + Join(Names(ary1_.Size(), i => { int[] row = (int[]) ary1_.ElementAt(i); return row.Length == 1 ? (row[0] + 1) + "か月目" : d.characters_[row[0]].name_ + " " + row[1] + "人"; }), -1);
				} else if (kind == BUILDINFOPAGE_ITEM) {
					return head + Join(Names(list1_.Length, i => d.itemData_[list1_[i]].name_ + " x" + chipModel_.itemUseNum_[list1_[i]]), -1);
				}
				return head + "収入 " + YEN("円", chipModel_.earnings_ + chipModel_.bonusEarnings_) + " 満足度 " + (chipModel_.satisfaction_ + chipModel_.bonusSatisfaction_) + (building == null ? "" : " 雰囲気 " + building.mood_);
			} else if (type_ == TYPE_USE_FACILITY) {
				string shown = item_.name_ + " 収入+" + YEN("円", list1_[0]) + " 満足度+" + list1_[1];
				// ary1_ alternates a boxed page kind with that kind's {target, amount} rows;
				// stepping by 2 reads each pair, and an unpaired last element is skipped.
				for (int i = 0; i + 1 < ary1_.Size(); i += 2) {
					int page = ((JInteger) ary1_.ElementAt(i)).IntValue();
					foreach (int[] row in (int[][]) ary1_.ElementAt(i + 1)) {
						shown += " " + (page == BUILDINFOPAGE_EFFICACY ? d.efficacyData_[row[0]].name_ : page == BUILDINFOPAGE_AFFINITY ? "相性" + row[0] : "雰囲気") + "+" + row[1];
					}
				}
				return shown;
			} else if (type_ == TYPE_INVEST_INFO) {
				// invest_.state_ indexes the five state names in the order of InvestData's STATE
				// constants 0 to 4.
				return invest_.name_ + " " + YEN("円", invest_.price_) + " " + invest_.months_ + "か月 " + new string[]{ "未発見", "投資できます", "投資済み", "開発中", "完成" }[invest_.state_];
			} else if (type_ == TYPE_HOTEL_INFO) {
				return (page_ + 1) + "/" + HOTELINFOPAGE_END + " " + new string[]{
					"人気 " + d.GetHotelPopularity() + " 延べ宿泊客 " + d.save_.ints[AppData.SAVEI_TOTAL_LODGING_CUSTOMERS] + "人",
					"資金 " + YEN("円", d.save_.lngs[AppData.SAVEL_MONEY]) + " 収入 " + YEN("円", d.save_.lngs[AppData.SAVEL_INCOME]) + " 維持費 " + YEN("円", d.save_.lngs[AppData.SAVEL_UPKEEP]),
					"最高温泉 " + d.save_.strs[AppData.SAVES_BEST_EFFICACY] + " 効能" + d.save_.ints[AppData.SAVEI_BEST_EFFICACY] + " 最高景色 " + d.save_.strs[AppData.SAVES_BEST_MOOD] + " " + d.save_.ints[AppData.SAVEI_BEST_MOOD] }[page_];
			} else if (type_ == TYPE_GUIDE_BOOK) {
				// Rows are {entrant, prize}: entrant -1 is this inn, shown under its saved name,
				// and a prize of 0 is left out.
				return guideBook_.name_ + Join(Names(qlist1_.Length, i => (i + 1) + "位 " + (qlist1_[i][0] == -1 ? d.save_.strs[AppData.SAVES_NAME] : guideBook_.entrantNames_[qlist1_[i][0]]) + (qlist1_[i][1] > 0 ? " " + YEN("円", qlist1_[i][1]) : "")), -1);
			} else if (type_ == TYPE_DICTIONARY && value2_ < list1_.Length) {
				CombinationData combination = d.combinationData_[list1_[value2_]];
				return combination.name_ + Join(Names(combination.facilities_.Length, i => d.chipModels_[combination.facilities_[i]].name_), -1) + "+" + Join(Names(combination.aroundFacility_.Length, i => d.chipModels_[combination.aroundFacility_[i]].name_), -1);
			} else if (type_ == TYPE_CUSTOMER_LIST) {
				// Lists only customers that are found and are neither staff nor special.
				Character[] customers = System.Array.FindAll(d.characters_, chara => chara.CheckNormalCustomer() && chara.state_ == Character.STATE_FINDED);
				return Join(Names(customers.Length, i => customers[i].name_ + " 人気" + customers[i].popularity_), -1);
			} else if (type_ == TYPE_NEW_BUILD || type_ == TYPE_NEW_EFFICACY || type_ == TYPE_COME_INVITE_CUSTOMER) {
				return type_ == TYPE_NEW_BUILD ? "新しい施設 " + chipModel_.name_ : type_ == TYPE_NEW_EFFICACY ? "新しい効能 " + efficacy_.name_ : "招待 " + chara_.name_;
			} else if (type_ == TYPE_NEWS) {
				return "ページ " + (page_ + 1) + "/" + pagesNum_;
			}
			return null;
		}

		/// <summary>A setting as the config screen shows it.</summary>
		string ConfigValueName(int setting) {
			// For orientation, a stored -1 shows name 0 and any other value shows name 1. A
			// reversed setting swaps 0 and 1, and a setting without names shows its number.
			int value = GetTouchValue(CONFIG_VALUES[setting], 0);
			if (setting == CONFIG_ORIENTATION) {
				value = value == -1 ? 0 : 1;
			} else if (CONFIG_VALUE_REVERSE[setting]) {
				value = (value + 1) % 2;
			}
			return CONFIG_VALUE_NAMES[setting].Length == 0 ? value.ToString() : CONFIG_VALUE_NAMES[setting][value];
		}

		static string[] Names(int count, System.Func<int, string> name) {
			string[] names = new string[count];
			for (int i = 0; i < count; i++) {
				names[i] = name(i);
			}
			return names;
		}

		/// <summary>UP/DOWN over a list of count rows, wrapping, with shown rows in view.</summary>
		void SelectList(int count, int shown) {
			// An empty list leaves select_ and the scroll untouched; otherwise UP from 0 in a list
			// of 5 wraps to 4.
			if (count == 0) {
				return;
			}
			if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) {
				select_ = (select_ - 1 + count) % count;
			} else if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) {
				select_ = (select_ + 1) % count;
			}
			ScrollUpdate(count, shown);
		}

		/// <summary>LEFT/RIGHT over count pages, wrapping.</summary>
		int PageMove(int page, int count) {
			// LEFT wins when both keys are pressed. count must be above zero, since the modulo by
			// zero would throw; the list-based callers check this first.
			if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) {
				return (page - 1 + count) % count;
			}
			if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) {
				return (page + 1) % count;
			}
			return page;
		}

		bool Decided() {
			return canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8);
		}

		/// <summary>
		/// The new screen carries this one's context, so chained screens act on the same chip,
		/// model, character and guidebook; callers overwrite the fields they change.
		/// </summary>
		SubForm Open(int type) {
			SubForm form = new SubForm(type);
			form.mapchip_ = mapchip_;
			form.chipModel_ = chipModel_;
			form.chara_ = chara_;
			form.guideBook_ = guideBook_;
			return form;
		}

		/// <summary>
		/// The list screens and the rest of Update: their input, the links between them, and back.
		/// </summary>
		bool Update2() {
			// frame_ is left alone on these screens; the dictionary uses it as its view position.
			if (type_ != TYPE_CONFIG && type_ != TYPE_MANUAL && type_ != TYPE_NEWS && type_ != TYPE_BUILD_INFO && type_ != TYPE_DICTIONARY) {
				frame_++;
			}
			Character[] characters = apdat_.characters_;
			// Drawing comes before input, so a change made by this frame's keys shows on the next
			// frame.
			Draw();

			if (type_ == TYPE_CUSTOMER_LIST) {
				if (Decided()) {
					// The current target, or -1 for none, goes with the target list so it opens
					// knowing it.
					int target = apdat_.save_.ints[AppData.SAVEI_TARGET_CUSTOMER];
					SubForm form = Open(TYPE_CUSTOMER_TARGET);
					form.chara_ = target == -1 ? null : characters[target];
					return Push(form);
				}
			} else if (type_ == TYPE_CUSTOMER_TARGET) {
				SelectList(list1_.Length, SHOW_CUSTOMER_TARGET_H);
				if (Decided() && list1_.Length > 0) {
					int target = list1_[select_];
					apdat_.save_.ints[AppData.SAVEI_TARGET_CUSTOMER] = target;
					// Pop comes first so the invitation replaces this list rather than sitting
					// above it; choosing the -1 row only clears the target.
					Pop();
					if (target == -1) {
						return true;
					}
					SubForm form = Open(TYPE_COME_INVITE_CUSTOMER);
					form.chara_ = characters[target];
					return Push(form);
				}
			} else if (type_ == TYPE_COME_INVITE_CUSTOMER || type_ == TYPE_PRIZE) {
				// The prize screen shows its first text once frame_ reaches 17, and both types
				// take F8 only from then on.
				if (type_ == TYPE_PRIZE && frame_ == 17) {
					ShowText((string) ary1_.ElementAt(0));
				}
				if (frame_ >= 17 && Decided()) {
					// Each F8 turns a page, prize texts from ary1_ or event pages from eventIds_.
					// After the last page, an invited group is lodged or the saved volumes are
					// applied, and the screen closes.
					page_++;
					if (type_ == TYPE_PRIZE && page_ < ary1_.Size()) {
						prizeState_ = PRIZESTATE_GET;
						ShowText((string) ary1_.ElementAt(page_));
					} else if (type_ == TYPE_COME_INVITE_CUSTOMER && page_ < eventIds_.Length) {
						SetEvent(page_);
					} else {
						if (type_ == TYPE_COME_INVITE_CUSTOMER) {
							apdat_.LodgeGroup(chara_);
						} else {
							SoundPlayer.GetInstance().SetVolume(GetTouchValue(CONFIG_VALUES[CONFIG_BGM], 0), GetTouchValue(CONFIG_VALUES[CONFIG_SE], 0));
						}
						return Pop();
					}
				}
			} else if (type_ == TYPE_PURCHASE) {
				SelectList(ary1_.Size(), SHOW_TRADE_H);
				if (Decided() && ary1_.Size() > 0) {
					ItemData item = apdat_.itemData_[((JInteger) ary1_.ElementAt(select_)).IntValue()];
					// A saleNum_ of 0 ignores the press; a negative count is never decreased, so
					// such an item can be bought again and again.
					if (item.saleNum_ == 0) {
						return true;
					}
					if (item.price_ > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
						return Push(MakeDialog("資金が足りません"));
					}
					apdat_.save_.lngs[AppData.SAVEL_MONEY] -= item.price_;
					apdat_.stock_[item.id_]++;
					if (item.saleNum_ > 0) {
						item.saleNum_--;
					}
					list2_[item.id_]++;
				}
			} else if (type_ == TYPE_INVEST_LIST) {
				SelectList(list1_.Length, SHOW_INVEST_H);
				if (Decided() && list1_.Length > 0) {
					SubForm form = Open(TYPE_INVEST_INFO);
					form.invest_ = apdat_.investData_[list1_[select_]];
					return Push(form);
				}
			} else if (type_ == TYPE_INVEST_INFO) {
				// LEFT and RIGHT step through the listed investments in place, and page_ tracks
				// the index into list1_.
				if (list1_.Length > 0) {
					int page = PageMove(page_, list1_.Length);
					if (page != page_) {
						page_ = page;
						invest_ = apdat_.investData_[list1_[page_]];
					}
				}
				// Only a found investment can be paid for; it becomes STATE_EXECUTE, and
				// GameForm.PassMonth moves it on from there.
				if (Decided() && invest_.state_ == InvestData.STATE_FINDED) {
					if (invest_.price_ > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
						return Push(MakeDialog("資金が足りません"));
					}
					apdat_.save_.lngs[AppData.SAVEL_MONEY] -= invest_.price_;
					invest_.state_ = InvestData.STATE_EXECUTE;
					return Pop();
				}
			} else if (type_ == TYPE_USE_ITEM) {
				SelectList(list1_.Length, SHOW_ITEM_H);
				if (Decided()) {
					SubForm form = Open(TYPE_USE_FACILITY);
					form.item_ = apdat_.itemData_[list1_[select_]];
					// Stock drops as soon as the item is chosen here; the facility screen's F8
					// then applies the item, and this list is closed beneath it.
					apdat_.stock_[form.item_.id_]--;
					Pop();
					return Push(form);
				}
			} else if (type_ == TYPE_USE_FACILITY) {
				if (Decided()) {
					Pop();
					// The effects stored in ary1_ go to the building on mapchip_, and an efficacy
					// found by them gets its own notice screen.
					EfficacyData found = ApplyItem(mapchip_.GetBuilding(true));
					if (found != null) {
						SubForm form = Open(TYPE_NEW_EFFICACY);
						form.efficacy_ = found;
						return Push(form);
					}
					return true;
				}
			} else if (type_ == TYPE_HOTEL_INFO) {
				page_ = PageMove(page_, HOTELINFOPAGE_END);
				if (Decided()) {
					if (page_ == HOTELINFOPAGE_MAIN) {
						return Push(Open(TYPE_LODGING_GROUP_LIST));
					} else if (page_ == HOTELINFOPAGE_REPORT) {
						return Push(Open(TYPE_UPKEEP));
					}
					return Push(Open(TYPE_MOOD_TOP10));
				}
			} else if (type_ == TYPE_LODGING_GROUP_LIST) {
				SelectList(list1_.Length, SHOW_LODGING_H);
				if (Decided() && list1_.Length > 0) {
					SubForm form = Open(TYPE_LODGING_LIST);
					form.chara_ = characters[list1_[select_]];
					return Push(form);
				}
			} else if (type_ == TYPE_LODGING_LIST) {
				SelectList(list1_.Length, SHOW_LODGING_H);
			} else if (type_ == TYPE_UPKEEP) {
				SelectList(ary1_.Size(), SHOW_UPKEEP_H);
			} else if (type_ == TYPE_MOOD_TOP10) {
				SelectList(list1_.Length, SHOW_MOOD10_H);
			} else if (type_ == TYPE_FACILITY_GROUP_LIST) {
				SelectList(list1_.Length, SHOW_FACILITY_H);
				if (Decided() && list1_.Length > 0) {
					SubForm form = Open(TYPE_FACILITY_LIST);
					// The -1 row stands for all facilities and is passed on as a null chipModel_.
					form.chipModel_ = list1_[select_] == -1 ? null : apdat_.chipModels_[list1_[select_]];
					return Push(form);
				}
			} else if (type_ == TYPE_FACILITY_LIST) {
				// dialog_ is the sort menu this screen opened. Once the menu has closed and this
				// screen runs again, a result other than -1 sorts the list, and clearing dialog_
				// makes sure the result is read only once.
				if (dialog_ != null) {
					if (dialog_.result_ != -1) {
						SortFacilities(dialog_.result_);
					}
					dialog_ = null;
				}
				SelectList(ary1_.Size(), SHOW_FACILITY_H);
				if (Decided() && ary1_.Size() > 0) {
					Building building = (Building) ary1_.ElementAt(select_);
					SubForm form = new SubForm(TYPE_BUILD_INFO);
					form.mapchip_ = apdat_.map_.GetChip(building.x_, building.y_);
					return Push(form);
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_SORT)) {
					dialog_ = new SubForm(TYPE_SORT_MENU);
					return Push(dialog_);
				}
			} else if (type_ == TYPE_SORT_MENU) {
				int[] menu = FrameMenu();
				if (menu != null) {
					// The result is the row id's offset from MENU_SORT_POPULARITY, which is the
					// key SortValue compares against.
					result_ = menu[0] - MENU_SORT_POPULARITY;
					return Pop();
				}
			} else if (type_ == TYPE_GUIDEBOOK_LIST) {
				SelectList(apdat_.guideBookData_.Length, apdat_.guideBookData_.Length);
				if (Decided()) {
					SubForm form = Open(TYPE_GUIDE_BOOK);
					form.guideBook_ = apdat_.guideBookData_[select_];
					return Push(form);
				}
			} else if (type_ == TYPE_GUIDE_BOOK) {
				// F8 closes the ranking; the first first place it shows wins the trophy.
				if (Decided()) {
					Pop();
					// qlist1_[0] is the top row. A prize comes only when this inn ranks first and
					// this guidebook's trophy has not been taken; the top prize is paid at once
					// and the prize screen gets the rows.
					if (qlist1_[0][0] != -1 || guideBook_.acquiredTrophy_) {
						return true;
					}
					guideBook_.acquiredTrophy_ = true;
					apdat_.save_.lngs[AppData.SAVEL_MONEY] += qlist1_[0][1];
					SubForm form = Open(TYPE_PRIZE);
					form.qlist1_ = qlist1_;
					return Push(form);
				}
			} else if (type_ == TYPE_DICTIONARY) {
				if (list1_.Length > 0) {
					value2_ = PageMove(value2_, list1_.Length);
				}
				// The view slides towards the chosen entry.
				int goal = value2_ * DICTIONARY_SPEED;
				// frame_ moves by DICTIONARY_STEP towards the goal and stops exactly on it: from 0
				// towards a goal of 25 it goes 10, 20, 25.
				frame_ = frame_ < goal ? AppData.ClampMax(frame_ + DICTIONARY_STEP, goal) : AppData.ClampMin(frame_ - DICTIONARY_STEP, goal);
			} else if (type_ == TYPE_NOTES) {
				if (Decided()) {
					return Pop();
				}
			}

			// Reached only when no branch above returned, so a screen that acted this frame
			// ignores back until the next one.
			if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
				result_ = -1;
				return Pop();
			}
			return true;
		}

		/// <summary>
		/// Puts the efficacy and mood that Init worked out on the building and its model, and keeps
		/// the best records. Returns an efficacy found by it, or null.
		/// </summary>
		EfficacyData ApplyItem(Building building) {
			EfficacyData found = null;
			// Reads the same alternating kind-and-rows layout that Line shows for
			// TYPE_USE_FACILITY.
			for (int i = 0; i + 1 < ary1_.Size(); i += 2) {
				int page = ((JInteger) ary1_.ElementAt(i)).IntValue();
				foreach (int[] row in (int[][]) ary1_.ElementAt(i + 1)) {
					if (page == BUILDINFOPAGE_EFFICACY) {
						chipModel_.efficacies_[row[0]] += row[1];
						// The model's rank rises by the full amount, while the building's is
						// capped at RANK_MAX: with RANK_MAX 5, rank 4 plus 3 gives the building 5.
						building.efficacies_[row[0]] = AppData.ClampMax(building.efficacies_[row[0]] + row[1], EfficacyData.RANK_MAX);
						EfficacyData efficacy = apdat_.efficacyData_[row[0]];
						// If several efficacies are found at once, only the last is returned for
						// the notice.
						if (efficacy.state_ == EfficacyData.STATE_UNFINDED) {
							efficacy.state_ = EfficacyData.STATE_FINDED;
							found = efficacy;
						}
					} else if (page == BUILDINFOPAGE_MOOD) {
						building.mood_ += row[1];
					}
				}
			}
			// The efficacy record sums all of the building's ranks and counts only for a bath,
			// while the mood record counts for any building; on a tie the earlier holder stays.
			int total = 0;
			foreach (int rank in building.efficacies_) {
				total += rank;
			}
			if (chipModel_.type_ == ChipModel.TYPE_BATH && apdat_.save_.ints[AppData.SAVEI_BEST_EFFICACY] < total) {
				apdat_.save_.ints[AppData.SAVEI_BEST_EFFICACY] = total;
				apdat_.save_.strs[AppData.SAVES_BEST_EFFICACY] = building.name_;
			}
			if (apdat_.save_.ints[AppData.SAVEI_BEST_MOOD] < building.mood_) {
				apdat_.save_.ints[AppData.SAVEI_BEST_MOOD] = building.mood_;
				apdat_.save_.strs[AppData.SAVES_BEST_MOOD] = building.name_;
			}
			return found;
		}

		/// <summary>Sorts the facility list by a sort menu key, the highest first.</summary>
		void SortFacilities(int key) {
			// Each pass carries the largest remaining value to position i by swapping neighbours
			// from the end. Equal values are never swapped, so ties keep their order, and the
			// selection returns to the top.
			for (int i = 0; i < ary1_.Size() - 1; i++) {
				for (int j = ary1_.Size() - 1; j > i; j--) {
					if (SortValue((Building) ary1_.ElementAt(j - 1), key) < SortValue((Building) ary1_.ElementAt(j), key)) {
						object o = ary1_.ElementAt(j);
						ary1_.SetElementAt(ary1_.ElementAt(j - 1), j);
						ary1_.SetElementAt(o, j - 1);
					}
				}
			}
			select_ = 0;
			scrollValue_ = 0;
		}

		/// <summary>The value a building is sorted by: satisfaction, mood, charge, guests or profit.</summary>
		static int SortValue(Building building, int key) {
			ChipModel model = building.GetModel(true);
			// key is a row id minus MENU_SORT_POPULARITY, so each test subtracts it too; any other
			// key sorts by earnings less upkeep.
			if (key == MENU_SORT_POPULARITY - MENU_SORT_POPULARITY) {
				return model.satisfaction_ + building.GetBonusSatisfaction();
			} else if (key == MENU_SORT_MOOD - MENU_SORT_POPULARITY) {
				return building.mood_;
			} else if (key == MENU_SORT_CHARGE - MENU_SORT_POPULARITY) {
				return model.earnings_ + building.GetBonusEarnings();
			} else if (key == MENU_SORT_VISITOR - MENU_SORT_POPULARITY) {
				// Sums the group sizes of every row in all twelve monthly records.
				int guests = 0;
				foreach (Vector record in building.visitorRecord_) {
					for (int i = 0; i < record.Size(); i++) {
						guests += ((int[]) record.ElementAt(i))[1];
					}
				}
				return guests;
			}
			return model.earnings_ + building.GetBonusEarnings() - model.upkeep_;
		}
	}
}
