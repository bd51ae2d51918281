/*
 * Plays one scripted dialogue: timed subtitle lines read from a text file, optionally synchronised
 * with a voice cue. The constructor parses the whole file into parallel per-line lists of start
 * time, flag, and prepared text label. The last line of the file holds how many seconds the final
 * subtitle stays up. startDialogue, pauseDialogue, resumeDialogue and stopDialogue move a
 * three-state machine and control the cue. update is expected every frame: while running it hands
 * each subtitle to HUD.addSubTitle once its start time passes. Once stopped, it reports true when
 * any cue has finished, disposing the cue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DralaTra.Events {
  public class Dialogue {
    private enum STATE : int { STOPED, RUNNING, PAUSED }

    private const string folder_path = "Content/event/dialog/";
    /// <summary>
    /// Defaults to STOPED, the enum's zero value, so a new dialogue is stopped until startDialogue
    /// is called.
    /// </summary>
    private Dialogue.STATE dialog_running;
    private double dialog_timer = 0;
    private Cue audio_clip;
    private string file_name;
    private ContentManager content;

    private List<DrawFont[]> sub_titles;
    private List<double> sub_title_duration;
    private List<double> start_sub_title;
    public List<bool> show_selnetor;
    private List<Color> text_color;

    private int current_index;

    private bool has_audio;

    private double hold_on_screen_for = 10;

    public Dialogue(string file_name, ContentManager content, bool has_audio) {
      this.content = content;
      this.file_name = file_name;
      this.has_audio = has_audio;
      loadFile();
    }

    private void loadFile() {
      string line = "";
      List<string> lines = new List<string>();

      try {
        Stream s = TitleContainer.OpenStream(folder_path + file_name + ".txt");

        StreamReader file = new StreamReader(s);

        line = file.ReadLine();
        while (line != null) {
          lines.Add(line);

          line = file.ReadLine();
        }

        s.Close();
      } catch (FileNotFoundException e) { throw e; }

      start_sub_title = new List<double>(lines.Count);
      sub_title_duration = new List<double>(lines.Count);
      sub_titles = new List<DrawFont[]>(lines.Count);
      show_selnetor = new List<bool>(lines.Count);
      text_color = new List<Color>(lines.Count);

      // The final line is parsed as the hold time; every earlier line must have the form
      // start~flag~text.
      hold_on_screen_for = Double.Parse(lines[lines.Count - 1], CultureInfo.InvariantCulture);

      bool allie = false;
      for (int i = 0; i < lines.Count - 1; i++) {
        string[] seg = lines[i].Split('~');
        // A line without exactly two '~' separators is rejected with its 1-based line number.
        if (seg.Length != 3) {
          throw new ArgumentException("File " + file_name + "contains an error on line: " + (i + 1) + " dealing with insufficient sections: " + seg[0]);
        }

        try {
          start_sub_title.Add(Double.Parse(seg[0], CultureInfo.InvariantCulture));
        } catch {
          throw new ArgumentException("File :" + file_name + ":contains an error on line: " + (i + 1) + " dealing with Start duration:" + seg[0] + ":");
        }

        try {
          // An R or r flag makes the line red and sets show_selnetor; any other value gives white
          // text. For example, "2.5~R~Hi&there" starts at 2.5 s, red, with the text "Hi" and
          // "there" on two lines.
          allie = (seg[1] == "R" || seg[1] == "r");
          show_selnetor.Add((seg[1] == "R" || seg[1] == "r"));
        } catch {
          throw new ArgumentException("File :" + file_name + ":contains an error on line: " + (i + 1) + " dealing with selnetor or allie:" + seg[1] + ":");
        }

        try {
          // Each '&' in the text becomes a line break in the single label.
          string[] sege = seg[2].Split('&');

          DrawFont[] label = new DrawFont[1];
          string new_text = sege[0];
          for (int j = 1; j < sege.Length; j++) {
            new_text += "\n" + sege[j];
          }

          label[0] = new DrawFont();
          if (allie) {
            label[0].color = Color.Red;
          } else {
            label[0].color = Color.White;
          }
          label[0].font = SpriteHolder.notification_font;
          label[0].scale = 1;
          label[0].text = new_text;
          label[0].origin = Vector2.Zero;

          sub_titles.Add(label);
        } catch {
          throw new ArgumentException("File :" + file_name + ":contains an error on line: " + (i + 1) + " dealing with text:" + seg[2] + ":");
        }
      }
    }

    public bool isRunning {
      get {
        if (dialog_running == STATE.RUNNING)
          return true;

        return false;
      }
    }

    public bool isPaused {
      get {
        if (dialog_running == STATE.PAUSED)
          return true;

        return false;
      }
    }

    public bool isStoped {
      get {
        if (dialog_running == STATE.STOPED)
          return true;

        return false;
      }
    }

    public void startDialogue() {
      if (dialog_running == STATE.RUNNING) { return; }

      if (has_audio) {
        audio_clip = Game1.music_player.getDialog(this.file_name);
      }

      dialog_running = STATE.RUNNING;

      //check audio
      if (audio_clip == null) {
        dialog_timer = 0;
        current_index = 0;
        HUD.addSubTitle(sub_titles[current_index], 0, this, show_selnetor[current_index]);
        current_index = 1;
      } else {
        // If the cue is already playing, the state becomes RUNNING without resetting the timer or
        // the index.
        if (audio_clip.IsDisposed == false && audio_clip.IsPlaying == false) {
          audio_clip.Play();
          dialog_timer = 0;
          current_index = 0;
        }
      }
    }

    public void pauseDialogue() {
      if (dialog_running == STATE.RUNNING) {
        dialog_running = STATE.PAUSED;

        if (audio_clip != null) {
          if (audio_clip.IsDisposed == false && audio_clip.IsPlaying == true) {
            audio_clip.Pause();
          }
        }
      }
    }

    public void resumeDialogue() {
      if (dialog_running == STATE.PAUSED) {
        dialog_running = STATE.RUNNING;

        if (audio_clip != null) {
          if (audio_clip.IsDisposed == false && audio_clip.IsPaused == true) {
            audio_clip.Resume();
          }
        }
      }
    }

    public void stopDialogue() {
      if (dialog_running == STATE.STOPED) { return; }

      dialog_running = STATE.STOPED;
      if (audio_clip != null) {
        if (audio_clip.IsDisposed == false && audio_clip.IsStopped == false) {
          audio_clip.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
        }
      }
    }

    /// <summary>
    /// Returns true only in the stopped state, once there is no cue or the cue has stopped or been
    /// disposed. While paused nothing happens, so the timer does not advance.
    /// </summary>
    public bool update(GameTime game_time) {
      switch (dialog_running) {
        case STATE.RUNNING:
          dialog_timer += game_time.ElapsedGameTime.TotalSeconds;

          // Once every subtitle has been issued, it waits until the last start time plus the hold
          // time. For example, with starts 0 and 3 and a hold of 10, it stops when the timer
          // reaches 13.
          if (current_index == start_sub_title.Count) {
            if (dialog_timer >= start_sub_title[start_sub_title.Count - 1] + hold_on_screen_for) {
              stopDialogue();
            }
          } else {
            // At most one subtitle is issued per frame, even if several start times have passed.
            if (dialog_timer > start_sub_title[current_index]) {
              if (current_index < sub_titles.Count) {
                HUD.addSubTitle(sub_titles[current_index], 0, this, show_selnetor[current_index]);
              }
              current_index++;
            }
          }
          break;
        case STATE.STOPED:
          if (audio_clip != null) {
            // A stopped cue is disposed here, and true tells the caller the dialogue has finished.
            if (audio_clip.IsStopped || audio_clip.IsDisposed) {
              if (!audio_clip.IsDisposed)
                audio_clip.Dispose();
              return true;
            }
          } else {
            return true;
          }
          break;
      }

      return false;
    }
  }
}
